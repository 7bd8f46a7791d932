using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Draws outlines on world objects for whoever asks: trackers pass the outlineable directly,
    /// panels and text links name the entity. A hovered GUI element that is an IHoverOutline is
    /// handed this manager while the pointer is over it.
    /// </summary>
    public class OutlineManager
    {
        private SessionManager _session;
        private IHoverOutline _currentHover;

        public void Initialize(SessionManager session, IHoverProvider hoverProvider)
        {
            _session = session;
            hoverProvider.HoverChanged += OnHoverChanged;
        }

        /// <summary>
        /// The colour is set before the outline is switched, so an outline never shows in its old
        /// colour.
        /// </summary>
        public void SetOutline(IOutlineable outline, bool active, Color color)
        {
            outline.SetOutlineColor(color);
            outline.SetOutlineActive(active);
        }

        /// <summary>
        /// Entities without an object or without an outlineable part are skipped.
        /// </summary>
        public void SetObjectOutline(uint entity, bool active, Color color)
        {
            var obj = _session.IDManager.GetObject(entity);
            if (obj == null)
            {
                return;
            }

            var outline = obj.GetComponentInChildren<IOutlineable>();
            if (outline != null)
            {
                SetOutline(outline, active, color);
            }
        }

        /// <summary>
        /// Outlines in the hover colour.
        /// </summary>
        public void SetObjectOutline(uint entity, bool active)
        {
            SetObjectOutline(entity, active, _session.AssetDB.UIAssets.HoverRepresentationOutlineColor);
        }

        /// <summary>
        /// A destroyed hover element has already cleared its outline; it is only forgotten here.
        /// </summary>
        public void HoverOutlineDestroyed(IHoverOutline hoverOutline)
        {
            if (_currentHover == hoverOutline)
            {
                _currentHover = null;
            }
        }

        private void OnHoverChanged(GameObject newHover)
        {
            IHoverOutline hoverOutline = newHover != null ? newHover.GetComponentInParent<IHoverOutline>() : null;
            if (hoverOutline == _currentHover)
            {
                return;
            }

            var previous = _currentHover;
            _currentHover = hoverOutline;

            if (previous != null)
            {
                previous.HoverEnd();
            }

            if (hoverOutline != null)
            {
                hoverOutline.HoverStart(this);
            }
        }
    }
}
