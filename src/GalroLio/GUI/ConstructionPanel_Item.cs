/*
 * Builds one row of the construction list. A chain of With... calls fills in the name, icon,
 * category, costs, material chips and tooltip, after Initialize has reset the colors. Two filter
 * callbacks, one for text and one for category, each store a pass flag, and the row is shown only
 * when both pass. Selection and hover state set the background and text colors through
 * UpdateSelectedState and SetTextColor. A click reaches the registered listeners only when
 * WithMaterials found nothing missing, and CompareTo sorts rows by category, then by order within
 * that category.
 */
using System;
using GalroLio.Assets;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class ConstructionPanel_Item : MonoBehaviour, IGUIFilterable<string>, IGUIFilterable<uint>, IGUISelectable<ConstructionPanel_Item>,
        IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler, IComparable<ConstructionPanel_Item>
    {
        public string ItemName { get; private set; }
        public int CategoryID { get; private set; }
        public ushort ConstructionID { get; private set; }
        public ConstructionType Type { get; private set; }
        public int OrderInCategory { get; private set; }

        [SerializeField]
        private UITheme _theme;

        public TextMeshProUGUI Label;
        public Image Icon;
        [SerializeField]
        private Image _background;
        public TextMeshProUGUI CostText;
        public TextMeshProUGUI CostLabelText;
        public TextMeshProUGUI UpkeepText;
        public TextMeshProUGUI UpkeepLabelText;
        public RectTransform MaterialParent;
        public MaterialCostItem MaterialCostPrefab;
        private int _cost;
        private int _upkeep;
        /// <summary>
        /// Holds the TMP color attribute, in the form "color=#RRGGBBAA", that is spliced into the
        /// credit sprite tag. SetTextColor fills it, so Initialize has to run before WithCost or
        /// WithUpkeep builds its text.
        /// </summary>
        private string hexcolor_gredits;
        /// <summary>
        /// Only WithMaterials sets this, and it is false until then, so a row that never got
        /// materials ignores clicks.
        /// </summary>
        private bool _isBuildable;
        [SerializeField]
        private CanvasGroup _canvasGroup;
        
        private Action<ConstructionPanel_Item> _clickCallback;
        private bool _selected;
        private bool _hovered;
        /// <summary>
        /// Both filter flags start false, so the row stays hidden until each filter has been
        /// applied once with a passing result.
        /// </summary>
        private bool _filteredByString;
        private bool _filteredByCategory;

        /// <summary>
        /// Clears the background and paints the text in the theme's dark color, which also fills
        /// hexcolor_gredits. Call it before the With... setters.
        /// </summary>
        public void Initialize(ushort constructionID, ConstructionType constructionType)
        {
            this.ConstructionID = constructionID;
            this.Type = constructionType;
            _background.color = Color.clear;
            SetTextColor(_theme.Dark);
        }

        public ConstructionPanel_Item WithName(string name)
        {
            this.ItemName = name;
            this.Label.text = name;
            return this;
        }

        public ConstructionPanel_Item WithIcon(Sprite icon, Color iconTint)
        {
            this.Icon.sprite = icon;
            this.Icon.color = iconTint;
            return this;
        }

        public ConstructionPanel_Item WithCategory(int categoryId)
        {
            this.CategoryID = categoryId;
            return this;
        }
        public ConstructionPanel_Item WithCost(int cost)
        {
            _cost = cost;
            this.CostText.text = cost.ToSpaceSeparatedValue() + "<sprite=\"icons_common\" name=\"gredit\" " + hexcolor_gredits + ">"; ;
            return this;
        }

        public ConstructionPanel_Item WithUpkeep(int upkeep)
        {
            _upkeep = upkeep;
            this.UpkeepText.text = upkeep.ToSpaceSeparatedValue() + "<sprite=\"icons_common\" name=\"gredit\" " + hexcolor_gredits + ">"; ;
            return this;
        }

        public ConstructionPanel_Item WithMaterials(MaterialAmount[] materials, MaterialAmount[] missingMaterials)
        {

            // Removes chips from an earlier call so repeated calls don't stack. Unity's Destroy
            // takes effect at the end of the frame, so the old children still exist while this
            // loop runs.
            foreach (Transform child in MaterialParent)
            {
                Destroy(child.gameObject);
            }

            // Becomes false as soon as any material is missing, and stays true for an empty
            // materials array.
            bool withMissingMaterials = true;

            for (int i = 0; i < materials.Length; i++)
            {
                CraftingMaterial material = materials[i].Material;
                bool isMissingMaterial = IsMaterialMissing(materials[i], missingMaterials);
                MaterialCostItem materialCostItem = Instantiate(MaterialCostPrefab, MaterialParent);
                materialCostItem.WithSprite(material.Icon)
                    .WithTooltip(material.Name)
                    .WithAmount(materials[i].Amount)
                    .WithMissingIndicator(isMissingMaterial);
                    

                // Example: materials A and B with missingMaterials [B] leave the flag false, so
                // the row is not buildable and is drawn at half opacity.
                withMissingMaterials &= !isMissingMaterial;
            }

            _isBuildable = withMissingMaterials;
            _canvasGroup.alpha = !withMissingMaterials ? 0.5f : 1f;
            
            return this;
        }

        public ConstructionPanel_Item WithOrderInCategory(int orderInCategory)
        {
            this.OrderInCategory = orderInCategory;
            return this;
        }

        public ConstructionPanel_Item WithTooltip(string tooltip)
        {
            StaticGUITooltip tooltipComponent = GetComponent<StaticGUITooltip>();
            if (tooltipComponent)
            {
                tooltipComponent.Text = tooltip;
            }
            return this;
        }

        private bool IsMaterialMissing(MaterialAmount material, MaterialAmount[] missingMaterials)
        {
            for (int i = 0; i < missingMaterials.Length; i++)
            {
                // Matches on material ID only; the amounts in missingMaterials are not compared.
                if (missingMaterials[i].Material.ID == material.Material.ID)
                {
                    return true;
                }
            }

            return false;
        }

        private void SetTextColor(Color color)
        {
            Label.color = color;
            CostText.color = color;
            UpkeepText.color = color;
            CostLabelText.color = color;
            UpkeepLabelText.color = color;
            // TMP sprite tags carry their own color, so the cost and upkeep strings are rebuilt
            // here with the new hex code.
            this.hexcolor_gredits = "color=#" + ColorUtility.ToHtmlStringRGBA(color);
            this.CostText.text = _cost.ToSpaceSeparatedValue() + "<sprite=\"icons_common\" name=\"gredit\" " + hexcolor_gredits + ">";
            this.UpkeepText.text = _upkeep.ToSpaceSeparatedValue() + "<sprite=\"icons_common\" name=\"gredit\" " + hexcolor_gredits + ">";
        }

        private void UpdateSelectedState()
        {
            // Selection wins over hover. A deselected row falls back to the highlight color if the
            // pointer is still over it, and to clear otherwise.
            _background.color = _selected ? _theme.Selection : _hovered ? _theme.Highlight : Color.clear;
            SetTextColor(_selected ? _theme.White : _theme.Dark);
        }

        void IGUIFilterable<string>.OnFilterChanged(FilterMethod<string> filterMethod)
        {
            if (this.Label != null)
            {
                _filteredByString = filterMethod.Invoke(this.Label.text);
            }
            else
            {
                // A row without a label is filtered as if its text were empty.
                _filteredByString = filterMethod.Invoke(string.Empty);
            }
            this.gameObject.SetActive(_filteredByString && _filteredByCategory);
        }

        void IGUIFilterable<uint>.OnFilterChanged(FilterMethod<uint> filterMethod)
        {
            // A negative category id passes every category filter, so such rows are filtered by
            // text alone.
            if (CategoryID < 0)
            {
                _filteredByCategory = true;
            }
            else
            {
                _filteredByCategory = filterMethod.Invoke((uint)CategoryID);
            }
            this.gameObject.SetActive(_filteredByString && _filteredByCategory);
        }

        void IGUISelectable<ConstructionPanel_Item>.OnSelect()
        {
            _selected = true;
            UpdateSelectedState();
        }

        void IGUISelectable<ConstructionPanel_Item>.OnDeselect()
        {
            _selected = false;
            UpdateSelectedState();
        }

        event Action<ConstructionPanel_Item> IGUISelectable<ConstructionPanel_Item>.OnPointerClick
        {
            add
            {
                _clickCallback += value;
            }
            remove
            {
                _clickCallback -= value;
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // Rows with missing materials never notify listeners, even while selected.
            if (_clickCallback != null && _isBuildable)
            {
                _clickCallback(this);
            }
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hovered = true;
            // While the row is selected, hovering leaves its colors alone. On deselect,
            // UpdateSelectedState uses _hovered to restore the hover look.
            if (!_selected)
            {
                _background.color = _theme.Highlight;
                SetTextColor(_theme.White);
            }
        }


        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hovered = false;
            if (!_selected)
            {
                _background.color = Color.clear;
                SetTextColor(_theme.Dark);
            }
        }

        /// <summary>
        /// Orders by CategoryID first, then by OrderInCategory. Example: (category 1, order 5)
        /// sorts before (category 2, order 0), and within category 1, order 2 comes before order 5.
        /// </summary>
        public int CompareTo(ConstructionPanel_Item other)
        {
            if (this.CategoryID == other.CategoryID)
            {
                return this.OrderInCategory.CompareTo(other.OrderInCategory);
            }
            return this.CategoryID.CompareTo(other.CategoryID);
        }
    }
}
