/*
 * A panel that lists job applicants and hands hire clicks to an IControl set through SetControl.
 * An add, update and remove event source drives its three OnApplicant methods. Rows come from a
 * pooled GUIList built in Initialize_Impl and are matched to applicants by ID with a linear
 * search. Removal is animated, and the no-applicants message is refreshed after each add and after
 * each removal animation ends.
 */
using GalroLio.Utilities;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class PersonnelPanel : GUIPanel
    {
        [Header("Personnel Panel")]
        [SerializeField] private PersonnelListItem _listItemPrefab;
        [SerializeField] private RectTransform _listContentRect;
        [SerializeField] private RectTransform _noApplicantsText;
        private IControl _control;
        private GUIList<PersonnelListItem> _list;
        
        public interface IControl
        {
            void Hire(uint id);
        }



        public override string GetPanelName() => Localizer.Instance["TITLE_Personnel"];

        protected override void Initialize_Impl(GameAssetDB assetDB)
        {
            // The pool callback initializes each row, which wires its With... delegates before the
            // row is first filled.
            _list = new GUIList<PersonnelListItem>(_listContentRect,
                Lifetime.Pooled<PersonnelListItem>(_listItemPrefab,
                    (item) => { item.Initialize(); }));
        }

        public void SetControl(IControl control)
        {
            _control = control;
        }

        public void OnApplicantAdded(ModelContainer<ApplicantModel> container, ApplicantModel applicant)
        {
            PersonnelListItem itemComp = _list.Add(false);

            // A pooled row may still be collapsed and faded from an earlier removal, so it is
            // restored to full size before it is filled.
            itemComp.ResetItem();
            this.UpdateLayout();
            uint aID = applicant.ID;
            // The hire lambda reads itemComp.ID when the button is clicked, so it hires whichever
            // applicant the row holds at that moment.
            itemComp.WithID.Invoke(aID).WithName.Invoke(applicant.Name)
                .WithWage.Invoke(
                    string.Format("{0}/{1}", applicant.Wage.ToMonetaryString(), Localizer.Instance["G_Day"]))
                .WithHiringCost.Invoke(applicant.HiringPrice.ToMonetaryString())
                .WithImage.Invoke(applicant.Icon)
                .WithHireButton.Invoke(() => _control.Hire(itemComp.ID));
            
            _noApplicantsText.gameObject.SetActive(_list.Count == 0);
        }

        public void OnApplicantUpdated(ModelContainer<ApplicantModel> container, ApplicantModel applicant)
        {
            for (int i = 0; i < _list.Count; i++)
            {
                // Only the first row with a matching ID is refreshed, and an unknown ID changes
                // nothing.
                if (_list[i].ID == applicant.ID)
                {
                    var itemComp = _list[i];
                    itemComp.WithID.Invoke(applicant.ID)
                        .WithName.Invoke(applicant.Name)
                        .WithWage.Invoke(
                            string.Format("{0}/{1}", applicant.Wage.ToMonetaryString(), Localizer.Instance["G_Day"]))
                        .WithHiringCost.Invoke(applicant.HiringPrice.ToMonetaryString())
                        .WithImage.Invoke(applicant.Icon)
                        .WithHireButton.Invoke(() => _control.Hire(itemComp.ID));
                    break;
                }
            }
        }

        public void OnApplicantRemoved(ModelContainer<ApplicantModel> container, ApplicantModel applicant)
        {
            PersonnelListItem item = null;
            for (int i = 0; i < _list.Count; i++)
            {
                if (_list[i].ID == applicant.ID)
                {
                    item = _list[i];
                    break;
                }
            }

            // The row stays in the list until its animation ends, so Count and later ID searches
            // still see it in the meantime. The layout is rebuilt on every tween step so the rows
            // below move up smoothly.
            if (item != null)
            {
                item.Diminish(() =>
                {
                    this.UpdateLayout();
                }, () =>
                {
                    _list.Remove(item);
                    _noApplicantsText.gameObject.SetActive(_list.Count == 0);
                });
            }
        }

        private void UpdateLayout()
        {
            UnityEngine.UI.LayoutRebuilder.ForceRebuildLayoutImmediate(_listContentRect);
        }
    }
}
