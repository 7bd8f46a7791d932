/*
 * Shows a popup when a research project finishes. It displays the finished project's icon, name,
 * description, unlocked items and an optional quote, then lists the company's visible in-progress
 * projects as candidates for the next research. Initialize must run once before ShowPanel: it
 * creates the pooled lists and the selection, wires the buttons, and hides the panel. ShowPanel
 * reads the company's research and hidden-research state buffers, builds models, and passes them
 * to UpdateProjectModels. That method resets all tweens and replays the staged intro animation.
 * Picking a next project sends the switch request at once; both the confirm and close buttons only
 * dismiss.
 */
using DG.Tweening;
using engineflats;
using GalroLio.Assets;
using GalroLio.Utilities;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Utilities.Localization;
using Vector2 = UnityEngine.Vector2;


namespace GalroLio.GUI
{
#pragma warning disable CS0414, CS0169, CS0618
    [GUIElement(Type = ElementType.Misc)]
    public class ResearchSummary : MonoBehaviour
    {
        [Header("Main")]
        [SerializeField] private GUIButtonSimple _closeButton;
        [SerializeField] private UITheme _theme;


        [Header("Texts")]
        [SerializeField] private TMP_Text _title;
        [SerializeField] private Image _titleBG;

        [SerializeField] private TMP_Text _projectName;
        [SerializeField] private TMP_Text _projectDescription;
        [SerializeField] private TMP_Text _projectQuote;

        [Header("Tech Image")]
        [SerializeField] private RectTransform _techimageRect;
        [SerializeField] private Image _techimage;
        [SerializeField] private CanvasGroup _techimageCanvasGroup;

        [Header("Unlock List")]
        [SerializeField] private RectTransform _unlockContentRect;
        [SerializeField] private CraftingItem _unlockListItem;
        /// <summary>
        /// Pooled list of unlock icons; it is cleared and refilled for each finished project.
        /// </summary>
        private GUIList<CraftingItem> _unlockList;

        [Header("Tech Details")]
        [SerializeField] private CanvasGroup _detailsCanvasGroup;
        [SerializeField] private CanvasGroup _nextBoxCanvasGroup;
        [SerializeField] private GameObject _finishFX;

        [Header("Next Box")]
        [SerializeField] private ProjectSelectionItem _projectSelectionItemPrefab;
        [SerializeField] private RectTransform _nextProjectsContentRect;
        /// <summary>
        /// Items here are also registered with _nextProjectSelection, so a user click on one
        /// reaches OnNextProjectSelectionChanged.
        /// </summary>
        private GUIList<ProjectSelectionItem> _nextProjectsList;
        private GUISelection<ProjectSelectionItem> _nextProjectSelection;

        [SerializeField] private GUIButton _buttonTechtree;
        [SerializeField] private GUIButton _buttonConfirm;

        SessionManager _session;
        /// <summary>
        /// Stored by ShowPanel and invoked on every Dismiss path, including the tech-tree button.
        /// </summary>
        System.Action _closeCallback;

        public ResearchSummary()
        {

        }

        public void Initialize(SessionManager session)
        {
            _session = session;
            // Moving to the last sibling makes the panel draw above its siblings under the same
            // parent.
            transform.SetAsLastSibling();

            _closeButton.OnClick.AddListener(Dismiss);
            _buttonTechtree.OnClick.AddListener(TechtreeButtonPressed);
            _buttonConfirm.OnClick.AddListener(Dismiss);


            _unlockList = new GUIList<CraftingItem>(_unlockContentRect, Lifetime.Pooled(_unlockListItem));

            // The panel starts hidden and becomes visible only through ShowPanel.
            gameObject.SetActive(false);

            // Each pooled project item is initialized once when the pool creates it, not on every
            // Add.
            _nextProjectsList = new GUIList<ProjectSelectionItem>(_nextProjectsContentRect, Lifetime.Pooled(_projectSelectionItemPrefab,
                i =>
                {
                    i.Initialize();
                }));

            _nextProjectSelection = new GUISelection<ProjectSelectionItem>(false, false);
            // Only selection changes made by the user are handled, and each one sends a research
            // switch request.
            _nextProjectSelection.SelectionChangedByUserInput += OnNextProjectSelectionChanged;
        }

        /// <summary>
        /// The company ID chooses whose state buffers are read. The project ID chooses which
        /// project is shown as finished.
        /// </summary>
        public void ShowPanel(uint companyId, ushort researchProjectID, System.Action closeCallback)
        {
            _closeCallback = closeCallback;
            // Blurs the background behind the popup; Dismiss sharpens it again.
            BlurredBackground.BlurBackground();

            ResearchProjectModel finishedProjectModel = ResearchProjectModelBuilder.CreateFinishedResearchProjectModel(researchProjectID, _session.GameDB);

            // The state arrives as FlatBuffers byte buffers and is read in place through the
            // generated root accessors.
            FlatBuffers.ByteBuffer researchBuffer = _session.StateSync.GetStateOfObject(companyId, StateType.ResearchProjectsStateType);
            ResearchProjectsState researchState = ResearchProjectsState.GetRootAsResearchProjectsState(researchBuffer);

            FlatBuffers.ByteBuffer hiddenResearchBuffer = _session.StateSync.GetStateOfObject(companyId, StateType.HiddenResearchStateType);
            HiddenResearchState hiddenResearchState = HiddenResearchState.GetRootAsHiddenResearchState(hiddenResearchBuffer);

            List<ResearchProjectModel> researchProjectsInProgressModels = new List<ResearchProjectModel>();

            for (int i = 0; i < researchState.ResearchProjectsLength; i++)
            {
                InProgressResearchProject inProgressProject = researchState.ResearchProjects(i).Value;
                ResearchProject researchProject = _session.GameDB.ResearchProjects.Find(inProgressProject.ResearchProjectID);

                // Projects whose lookup gives an ID of 0 are left out of the next-project list.
                if (researchProject.ID == 0)
                {
                    continue;
                }

                // Linear scan of the hidden IDs for each in-progress project, so the cost grows
                // with both counts. A project found here is not offered as a next choice.
                bool isHidden = false;
                for (int j = 0; j < hiddenResearchState.HiddenResearchProjectsLength; j++)
                {
                    if (hiddenResearchState.HiddenResearchProjects(j) == researchProject.ID)
                    {
                        isHidden = true;
                        break;
                    }
                }
                if (isHidden)
                {
                    continue;
                }

                researchProjectsInProgressModels.Add(ResearchProjectModelBuilder.CreateResearchProjectModel(

                         inProgressProject.ResearchProjectID,
                         inProgressProject,
                         _session.GameDB)
                     );

            }

            UpdateProjectModels(finishedProjectModel, researchProjectsInProgressModels.ToArray());

            // Raised again because other UI may have been added after Initialize, and the popup
            // must end up on top when shown.
            transform.SetAsLastSibling();
            gameObject.SetActive(true);
        }

        /// <summary>
        /// Linear search of the current next-project items by CustomID. It returns false for an
        /// empty list.
        /// </summary>
        private bool NextProjectListContainsItemWithID(uint id)
        {
            for (int i = 0; i < _nextProjectsList.Count; i++)
            {
                if (_nextProjectsList[i].CustomID == id)
                {
                    return true;
                }
            }
            return false;
        }

        private void OnNextProjectSelectionChanged(ProjectSelectionItem oldSelection, ProjectSelectionItem newSelection)
        {
            // The confirm button reads Skip until the player picks a project, then Accept. In both
            // cases it only dismisses, because the switch has already been sent.
            _buttonConfirm.SetButtonLabel(Localizer.Instance["BTN_Accept"]);
            // CustomID holds the project ID set through WithID in UpdateNextProjectModels, so the
            // narrowing to ushort gives back a project ID.
            _session.MsgSender.SendSwitchCurrentResearchProject((ushort)newSelection.CustomID);
        }

        private void TechtreeButtonPressed()
        {
            // Dismissing first unblurs the background, hides the popup and runs the close callback
            // before the research window opens.
            Dismiss();
            _session.GameState.MainGame.OpenResearchWindow();
        }

        private void Dismiss()
        {
            BlurredBackground.SharpenBackground();
            gameObject.SetActive(false);
            // The callback runs after the panel is hidden, so it sees the popup as closed.
            _closeCallback?.Invoke();
        }


        /// <summary>
        /// Reset runs first so a second call does not stack tweens on old ones. Timeline after the
        /// call: title and tech image fade in over 0.4 s. The title background grows from width
        /// -600 to -20 over 0.4 s. The next box fades over 1 s. At 1.2 s the tech image slides from
        /// x 185 to 10 in 0.3 s. At 1.5 s the details start fading, together with the first unlock
        /// and next-project items.
        /// </summary>
        public void UpdateProjectModels(ResearchProjectModel finishedProject, ResearchProjectModel[] projectsInProgress)
        {
            Reset();

            _techimage.sprite = finishedProject.Project.Icon;
            _projectName.text = finishedProject.Project.Name;
            _projectDescription.text = finishedProject.Project.Description;
            UpdateUnlockList(finishedProject.Project);
            _projectQuote.text = GetRandomQuirkyQuote();

            _title.DOFade(1, 0.4f);

            // The width moves from the -600 set in Reset to -20, so the bar appears to stretch
            // open behind the title.
            _titleBG.rectTransform.DOSizeDelta(new Vector2(-20, 32), 0.4f);

            _detailsCanvasGroup.DOFade(1, 1).SetDelay(1.5f);
            _nextBoxCanvasGroup.DOFade(1, 1);

            _techimageCanvasGroup.DOFade(1, 0.4f);
            _finishFX.SetActive(true);

            _techimageRect.DOLocalMoveX(10f, 0.3f).SetDelay(1.2f);

            UpdateNextProjectModels(projectsInProgress);
        }

        /// <summary>
        /// Each candidate fades in 0.5 s after the one before it, starting at 1.5 s. The third item
        /// (i = 2) starts at 2.5 s.
        /// </summary>
        private void UpdateNextProjectModels(ResearchProjectModel[] pProjectsInProgress)
        {
            _buttonConfirm.SetButtonLabel(Localizer.Instance["BTN_Skip"]);


            for (int i = 0; i < pProjectsInProgress.Length; i++)
            {
                ProjectSelectionItem item = _nextProjectsList.Add();
                item.WithImage(pProjectsInProgress[i].Project.Icon)
                    .WithID(pProjectsInProgress[i].Project.ID)
                    .WithTooltip(AssetUtility.GetResearchProjectTooltip(pProjectsInProgress[i].Project, _session.GameDB, _theme));
                // Registration lets a click on the item change _nextProjectSelection and trigger
                // OnNextProjectSelectionChanged.
                _nextProjectSelection.Register(item);

                item.FadeIn(1.5f + i * 0.5f);
            }
        }

        /// <summary>
        /// Stops running tweens without completing them, then puts every animated element back at
        /// its start value. Without this, replaying the intro would start from the end state of the
        /// last showing.
        /// </summary>
        public void Reset()
        {
            _title.DOKill();
            _titleBG.rectTransform.DOKill();
            _detailsCanvasGroup.DOKill();
            _nextBoxCanvasGroup.DOKill();
            _techimageRect.DOKill();

            // Clearing here also empties the next-project list before UpdateNextProjectModels adds
            // the new items.
            _nextProjectsList.Clear();
            _finishFX.SetActive(false);
            _techimageCanvasGroup.alpha = 0;
            _detailsCanvasGroup.alpha = 0;
            _nextBoxCanvasGroup.alpha = 0;
            _title.alpha = 0;
            _titleBG.rectTransform.sizeDelta = new Vector2(-600, 32);
            _techimageRect.localPosition = new Vector3(185, 0, 0);
        }

        /// <summary>
        /// Lists buildables, then modules, then product types unlocked by the project, all tagged
        /// as new.
        /// </summary>
        private void UpdateUnlockList(ResearchProject project)
        {
            _unlockList.Clear();

            // One counter is shared by all three loops, so fade delays continue across categories.
            // With two buildables and one module, the module fades in at 1.5 + 2 × 0.3 = 2.1 s.
            int unlocksCounter = 0;
            for (int i = 0; i < project.UnlocksBuildables.Length; i++)
            {
                // The buildable value indexes both the icon manifest, for the sprite, and the
                // object type table, for the tooltip name.
                IconPropertyManifest objectPropertyData = _session.GameDB.Manifest.IconProperties[(int)project.UnlocksBuildables[i]];
                Sprite sprite = _session.GameDB.Assets.Sprites.Find(objectPropertyData.IconAssetID);
                CraftingItem item = _unlockList.Add();
                item.WithTag(Localizer.Instance["G_New"], true)
                    .WithTextColor(_theme.Warning)
                    .WithMaterialSprite(sprite)
                    .WithTooltip(_session.GameDB.Manifest.ObjectTypes[(int)project.UnlocksBuildables[i]].Name)
                    .WithFadeInEffect(1.5f + unlocksCounter * 0.3f);
                unlocksCounter++;
            }

            for (int i = 0; i < project.UnlocksModules.Length; i++)
            {
                Module module = project.UnlocksModules[i];
                CraftingItem item = _unlockList.Add();
                item.WithTag(Localizer.Instance["G_New"], true)
                    .WithTextColor(_theme.Warning)
                    .WithMaterialSprite(module.Icon)
                    .WithTooltip(module.Name)
                    .WithFadeInEffect(1.5f + unlocksCounter * 0.3f);
                unlocksCounter++;
            }

            for (int i = 0; i < project.UnlocksProductTypes.Length; i++)
            {
                ProductType productType = project.UnlocksProductTypes[i];
                CraftingItem item = _unlockList.Add();
                item.WithTag(Localizer.Instance["G_New"], true)
                    .WithTextColor(_theme.Warning)
                    .WithMaterialSprite(productType.Icon)
                    .WithTooltip(productType.Name)
                    .WithFadeInEffect(1.5f + unlocksCounter * 0.3f);
                unlocksCounter++;
            }
        }

        /// <summary>
        /// Quote and signature are drawn independently from 16 entries each, so any quote can
        /// appear with any signature.
        /// </summary>
        private string GetRandomQuirkyQuote()
        {
            string[] quoteArray = new string[16];
            string[] signatureArray = new string[16];

            quoteArray[0] = "I like cables. They are funny.";
            quoteArray[1] = "Whoever invented this is a genius.";
            quoteArray[2] = "Make it bigger!";
            quoteArray[3] = "It blinks and beeps.";
            quoteArray[4] = "New technology is exciting!";
            quoteArray[5] = "It's a combination of already existent tech.";
            quoteArray[6] = "We worked overtime, to make this a reality.";
            quoteArray[7] = "No animals were harmed during the process.";
            quoteArray[8] = "The competition is panting for this one!";
            quoteArray[9] = "Extra careful, it's a bit...unstable.";
            quoteArray[10] = "Boss! Big success!";
            quoteArray[11] = "Many sacrifices were made to realize this.";
            quoteArray[12] = "The world will embrace this technology.";
            quoteArray[13] = "This opens up a whole bunch of opportunities.";
            quoteArray[14] = "Don't touch it! It's still hot!";
            quoteArray[15] = "We said: It will be ready, when it's ready.";

            signatureArray[0] = "Anonymous";
            signatureArray[1] = "Employee of the month";
            signatureArray[2] = "An engineer";
            signatureArray[3] = "Marketing";
            signatureArray[4] = "Sales";
            signatureArray[5] = "The CEO";
            signatureArray[6] = "A science person";
            signatureArray[7] = "A scientist";
            signatureArray[8] = "Random guy";
            signatureArray[9] = "An inventor";
            signatureArray[10] = "Researcher";
            signatureArray[11] = "Old entrepreneurial proverb";
            signatureArray[12] = "Engineering 101, pg. 86";
            signatureArray[13] = "A former employee";
            signatureArray[14] = "A kind word of advice";
            signatureArray[15] = "R&D Department";

            // Integer Random.Range excludes the upper bound, so the indices run from 0 to 15.
            string quote = "\"" + quoteArray[Random.Range(0, quoteArray.Length)] + "\"\n" + signatureArray[Random.Range(0, signatureArray.Length)];
            // A roll above 0.666 returns an empty string. About a third of the time no quote is
            // shown.
            return Random.Range(0f, 1f) > 0.666f ? string.Empty : quote;
        }
    }
}
