/*
 * Draws one workplace area. SetDimensions sizes the border, fill, hover and edge sprites from a
 * single size. SetWorkplaceType picks colours for the type, and the first SetAnchorPosition that
 * carries a type spawns a matching anchor prefab. Selection and hover both switch the area between
 * its default and hover fill, swap the border colour and fade the anchor glow with a DOTween
 * tween. SetAnchorOutline reaches the anchor and its outline without a null check, so the anchor
 * must exist before any selection or hover call. While the area is selected, hover events are
 * ignored.
 */
using DG.Tweening;
using engineflats;
using GalroLio.GUI;
using UnityEngine;
using TMPro;
using UnityEngine.Serialization;
using Vector2 = UnityEngine.Vector2;

namespace GalroLio
{
    /// <summary>
    /// A single instance of this class represents a single workplace area on the GUI.
    /// It allows for selection & highlighting, as well as changing area size.
    /// </summary>
    [GUIElement(Type = ElementType.Misc)]
    public class WorkplaceArea : MonoBehaviour, IOutlineable
    {
        [SerializeField] private Color _selectedColor;
        [SerializeField] private TMP_Text _label;
        [SerializeField, FormerlySerializedAs("_areaSprite")] private SpriteRenderer _borderSprite;
        [SerializeField] private RectTransform _areaRect;
        [SerializeField] private SpriteRenderer _highlightSprite;
        [SerializeField] private RectTransform _highlightRect;
        [SerializeField] private SpriteRenderer _edgeSprite;
        [SerializeField] private RectTransform _edgeRect;
        [SerializeField] private SpriteRenderer _areaSpriteDefault;
        [SerializeField] private SpriteRenderer _areaSpriteHover;
        [SerializeField, Header("Base Border Colors")] private Color _productionColor;
        [SerializeField] private Color _managementColor;
        [SerializeField] private Color _logisticsColor;
        [SerializeField] private Color _researchColor;
        [SerializeField, Header("Hover Border Colors")] private Color _productionHoverColor;
        [SerializeField] private Color _managementHoverColor;
        [SerializeField] private Color _logisticsHoverColor;
        [SerializeField] private Color _researchHoverColor;
        [SerializeField, Header("Hover Center Colors")] private Color _productionHoverAreaColor;
        [SerializeField] private Color _managementHoverAreaColor;
        [SerializeField] private Color _logisticsHoverAreaColor;
        [SerializeField] private Color _researchHoverAreaColor;
        [SerializeField, Header("Anchors")] private WorkplaceAnchor _productionAnchor;
        [SerializeField] private WorkplaceAnchor _managmentAnchor;
        [SerializeField] private WorkplaceAnchor _logisticsAnchor;
        [SerializeField] private WorkplaceAnchor _researchAnchor;
        /// <summary>
        /// Set by SetSelected; while true, SetOutlineActive changes nothing, so hovering cannot
        /// undo a selection.
        /// </summary>
        bool _selected;
        OutlinedObject _anchorOutline;
        StaticGUITooltip _tooltip;
        Material _edgeMaterial;
        WorkplaceType _type;
        /// <summary>
        /// Current anchor glow level, animated between 0 and 1 by _glowTween.
        /// </summary>
        float _glowIntensity;
        Tween _glowTween;

        /// <summary>
        /// Extra width and height the edge sprite gets beyond the area, e.g. a 3x2 area gets a
        /// 3.16x2.16 edge.
        /// </summary>
        Vector2 _highlightSize = new Vector2(.16f, .16f);

        public WorkplaceAnchor Anchor { get; private set; }
        public Vector2 Dimensions { get; private set; }
        public Vector2 AnchorPos { get; private set; }
        public RectTransform Rect => _areaRect;

        void Start()
        {
            // Starts in the unselected look: default fill shown, hover fill and edges hidden.
            _areaSpriteHover.enabled = false;
            _areaSpriteDefault.enabled = true;
            _edgeSprite.enabled = false;
            SetOutlineColor(_selectedColor);
            // Reading renderer.material gives this renderer its own material instance, so the
            // SetFloat calls in SetEdges change only this area. SetEdges depends on this cached
            // value, so it needs Start to have run.
            _edgeMaterial = _edgeSprite.material;
            _edgeSprite.material = _edgeMaterial;
        }

        public void SetDimensions(Vector2 size)
		{
            _borderSprite.size = size;
            _areaSpriteDefault.size = size;
            _areaSpriteHover.size = size;
            _areaRect.sizeDelta = size;
            // Depth follows the height: for size (3,2) the area sits at z 1.5.
            _areaRect.localPosition = new Vector3(_areaRect.localPosition.x, _areaRect.localPosition.y, size.y - .5f);
            _edgeSprite.size = size + _highlightSize;
            _edgeRect.sizeDelta = size + _highlightSize;
            // The edge gets half its extra height added to depth: for size (3,2) that is 1.5 +
            // 0.08 = 1.58.
            _edgeRect.localPosition = new Vector3(_edgeRect.localPosition.x, _edgeRect.localPosition.y, size.y - .5f + _highlightSize.y * .5f);
            Dimensions = size;
        }
        public void SetAnchorPosition(Vector2 pos, WorkplaceType? type)
        {
            // The anchor is created once. Later calls only move it, so the type is ignored after
            // the first successful call.
            if (Anchor == null)
			{
                // Without a type there is no prefab to choose, so nothing is created and the
                // position is not stored.
                if (!type.HasValue) return;
                switch (type.Value)
                {
                    case WorkplaceType.CraftingWorkplace:
                        Anchor = Instantiate(_productionAnchor, transform);
                        break;
                    case WorkplaceType.LogisticsWorkplace:
                        Anchor = Instantiate(_logisticsAnchor, transform);
                        break;
                    case WorkplaceType.ManagementWorkplace:
                        Anchor = Instantiate(_managmentAnchor, transform);
                        break;
                    case WorkplaceType.ResearchWorkplace:
                        Anchor = Instantiate(_researchAnchor, transform);
                        break;
                    default:
                        // An unknown type leaves Anchor null, so a later call with a valid type
                        // can still create one.
                        Debug.LogError("tried to set anchor for invalid workplacetype: " + type);
                        return;
                }
                Anchor.Initialize();
                _anchorOutline = Anchor.GetComponentInChildren<OutlinedObject>();
                // The outline starts hidden; SetAnchorOutline turns it on for selection or hover.
                _anchorOutline.enabled = false;
                _tooltip = Anchor.GetComponent<StaticGUITooltip>();
                // With no argument this reapplies the current label text, so the new anchor's
                // tooltip matches the label.
                SetNameLabel();
                SetOutlineColor(_selectedColor);
            }
            // The anchor is placed at pos.XZ() shifted by half a unit on x and z.
            Anchor.transform.position = pos.XZ() + new Vector3(.5f, 0, .5f);
            AnchorPos = pos;
        }
		public void SetWorkplaceType(WorkplaceType type)
		{
            // _type is stored even for an invalid type. SetAreaOutline has no case for such a type
            // and leaves the border colour as it is.
            _type = type;
            switch (type)
            {
                case WorkplaceType.CraftingWorkplace:
                    _borderSprite.color = _productionColor;
                    _areaSpriteHover.color = _productionHoverAreaColor;
                    break;
                case WorkplaceType.LogisticsWorkplace:
                    _borderSprite.color = _logisticsColor;
                    _areaSpriteHover.color = _logisticsHoverAreaColor;
                    break;
                case WorkplaceType.ManagementWorkplace:
                    _borderSprite.color = _managementColor;
                    _areaSpriteHover.color = _managementHoverAreaColor;
                    break;
                case WorkplaceType.ResearchWorkplace:
                    _borderSprite.color = _researchColor;
                    _areaSpriteHover.color = _researchHoverAreaColor;
                    break;
                default:
                    Debug.LogError("tried to set invalid workplacetype: " + type);
                    return;
            }
        }
        public void SetNameLabel(string name = null)
        {
            // A null name keeps the current label text and only pushes it to the tooltip.
            if(name == null)
                name = _label.text;

            _label.text = name;

            if (_tooltip != null)
			{
                _tooltip.Text = name;
			}
        }

        /// <summary>
        /// Stores the state first, so later hover calls are blocked or allowed based on it, then
        /// applies the same visuals as hover.
        /// </summary>
        public void SetSelected(bool selected)
        {
            _selected = selected;
            SetOutlineColor(_selectedColor);
            SetAnchorOutline(selected);
            SetAreaOutline(selected);
        }

        public void SetAnchorOutline(bool selected)
		{
            _anchorOutline.enabled = selected;
            // Any running glow tween is killed, so two fades never compete. The new tween starts
            // from the current _glowIntensity, which lets a reversed fade continue smoothly.
            if(_glowTween != null && _glowTween.IsActive())
            {
                _glowTween.Kill();
            }
            // Fades over 0.25 seconds to 1 when selected or 0 otherwise. OnComplete sets the exact
            // end value on the anchor.
            _glowTween = DOTween.To(() => _glowIntensity, x => _glowIntensity = x, selected ? 1 : 0, .25f)
                .OnUpdate(() => Anchor.SetGlowIntensity(_glowIntensity))
                .OnComplete(() => Anchor.SetGlowIntensity(selected ? 1 : 0));

        }

        public void SetAreaOutline(bool selected)
        {
            // Exactly one of the two fill sprites is visible at a time.
            _areaSpriteDefault.enabled = !selected;
            _areaSpriteHover.enabled = selected;
            switch (_type)
            {
                case WorkplaceType.CraftingWorkplace:
                    _borderSprite.color = selected ? _productionHoverColor : _productionColor;
                    break;
                case WorkplaceType.LogisticsWorkplace:
                    _borderSprite.color = selected ? _logisticsHoverColor : _logisticsColor;
                    break;
                case WorkplaceType.ManagementWorkplace:
                    _borderSprite.color = selected ? _managementHoverColor : _managementColor;
                    break;
                case WorkplaceType.ResearchWorkplace:
                    _borderSprite.color = selected ? _researchHoverColor : _researchColor;
                    break;
            }
        }

        public bool SetOutlineColor(Color col)
        {
            // need to have this, since this class can be destroyed by the time it receives the underlying hit (EnvironmentHoverbox)
            if (this == null) return false;
            // The edge takes the given colour, while the anchor outline copies the border's
            // current colour rather than col.
            _edgeSprite.color = col;
            if (_anchorOutline != null)
            {
                _anchorOutline.color = _borderSprite.color;
            }
            return true;
        }
        public bool SetOutlineActive(bool hover)
        {
            // need to have this, since this class can be destroyed by the time it receives the underlying hit (EnvironmentHoverbox)
            if (this == null) return false;
            // Hover is applied only while the area is not selected. Both calls return true once
            // the object is alive, whether or not anything changed.
            if (!_selected)
            {
                SetOutlineColor(_selectedColor);
                SetAnchorOutline(hover);
                SetAreaOutline(hover);
            }
            return true;
        }

        public void SetEdges(bool xPlus = false, bool xMinus = false, bool yPlus = false, bool yMinus = false)
        {
            // With every side false, the edge sprite is hidden and the material is left as it is.
            if (!(xPlus || xMinus || yPlus || yMinus))
            {
                _edgeSprite.enabled = false;
                return;
            }
            _edgeSprite.enabled = true;
            // Each shader flag is 1 for a side to draw and 0 otherwise.
            _edgeMaterial.SetFloat("_XPlus", xPlus ? 1 : 0);
            _edgeMaterial.SetFloat("_XMinus", xMinus ? 1 : 0);
            _edgeMaterial.SetFloat("_YPlus", yPlus ? 1 : 0);
            _edgeMaterial.SetFloat("_YMinus", yMinus ? 1 : 0);
        }

		/// <summary>
		/// Before any anchor exists, this reports a clear colour and an inactive outline.
		/// </summary>
		Color IOutlineable.OutlineColor => _anchorOutline != null ? _anchorOutline.color : Color.clear;
		bool IOutlineable.OutlineIsActive => _anchorOutline != null && _anchorOutline.enabled;

	}
}
