/*
 * A clickable node card in the research tree. After Initialize wires its child components to
 * fluent With/No delegates, callers configure image, texts, progress, node data and availability
 * in a chain. Background colours follow a small scheme where selection outranks hover, and the
 * resting colour depends on whether the project is finished. It also hands out world-space anchor
 * points on its left and right edges where connector lines attach. These points are computed
 * lazily from the current layout, one per predecessor or successor.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using TMPro;
using Sirenix.OdinInspector;
using DG.Tweening;

namespace GalroLio.GUI
{
    /// <summary>
    /// The IGUISelectable members are implemented explicitly, so they are reachable only through
    /// that interface.
    /// </summary>
    public class ResearchProjectItem : ItemComposition, IGUISelectable<ResearchProjectItem>, IPointerClickHandler, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] public RectTransform Rt;

        [SerializeField] private ItemStaticTooltipComponent _tooltip;
        /// <summary>
        /// Each public With/No delegate field is assigned in Initialize through a ref parameter, so
        /// Initialize must run before any of them is invoked.
        /// </summary>
        public ItemStaticTooltipComponent.SetText<ResearchProjectItem> WithTooltip;

        [SerializeField] private ItemImageComponent _image;
        public ItemImageComponent.SetSprite<ResearchProjectItem> WithImage;
        public ItemImageComponent.Hide<ResearchProjectItem> NoImage;

        [SerializeField] private ItemTextComponent _researchPointsAmount;
        public ItemTextComponent.SetText<ResearchProjectItem> WithResearchPointsAmount;

        [SerializeField] private ItemImageComponent _stateIcon;
        public ItemImageComponent.SetSprite<ResearchProjectItem> WithStateIcon;
        public ItemImageComponent.Hide<ResearchProjectItem> NoStateIcon;

        /// <summary>
        /// These data components are constructed here rather than set in the inspector because they
        /// are not serialized, and Initialize needs an instance to connect.
        /// </summary>
        private ItemDataComponent<ushort> _customID = new ItemDataComponent<ushort>();
        public ushort CustomID => _customID.Value;
        public ItemDataComponent<ushort>.SetData<ResearchProjectItem> WithCustomID;

        private ItemDataComponent<ResearchProjectNode> _node = new ItemDataComponent<ResearchProjectNode>();
        public ResearchProjectNode Node => _node.Value;
        public ItemDataComponent<ResearchProjectNode>.SetData<ResearchProjectItem> WithNodeData;

        [SerializeField] private ItemProgressComponent _progress;
        public ItemProgressComponent.SetProgress<ResearchProjectItem> WithProgress;
        public ItemProgressComponent.SetText<ResearchProjectItem> WithProgressLabel;
        public ItemProgressComponent.Hide<ResearchProjectItem> NoProgress;

        [Header("Selection")]
        [SerializeField] private Image _backgroundTop;
        [SerializeField] private Image _backgroundBottom;
        [SerializeField] private UITheme _theme;
        /// <summary>
        /// In every handler below, selection takes precedence over hover and resting colours.
        /// </summary>
        private bool _isSelected = false;

        [Header("Market Discovery")]
        [SerializeField] private ItemTextComponent _discoveryPointsText;
        [SerializeField] private GameObject _discoveryPoints;
        public ItemTextComponent.SetText<ResearchProjectItem> WithDiscoveryText;
        
        [Header("Availability")]
        [SerializeField] private CanvasGroup _canvas;
        private bool _isAvailable;
        private bool _isFinished;

        /// <summary>
        /// Stays clear until WithAvailability runs, so deselecting or pointer exit before that
        /// makes both backgrounds transparent.
        /// </summary>
        private Color _normalColor = Color.clear;

        private Action<ResearchProjectItem> _clickEvent;

        public int IndexInColumn;
        public int IndexSumOfPredeseccors;

        public override void Initialize()
        {
            // Each DelegateConnections chain binds one child component to this item and writes the
            // matching setter into the given delegate field.
            ItemStaticTooltipComponent.DelegateConnections<ResearchProjectItem>(this, _tooltip)
                .ConnectWithTooltipDelegate(ref WithTooltip);

            ItemImageComponent.DelegateConnections<ResearchProjectItem>(this, _image)
                .ConnectWithSpriteDelegate(ref WithImage)
                .ConnectHideDelegate(ref NoImage);

            ItemImageComponent.DelegateConnections<ResearchProjectItem>(this, _stateIcon)
                .ConnectWithSpriteDelegate(ref WithStateIcon)
                .ConnectHideDelegate(ref NoStateIcon);

            ItemTextComponent.DelegateConnections<ResearchProjectItem>(this, _researchPointsAmount)
                .ConnectWithTextDelegate(ref WithResearchPointsAmount);

            ItemDataComponent<ushort>.DelegateConnections<ResearchProjectItem>(this, _customID)
                .ConnectWithValueDelegate(ref WithCustomID);

            ItemDataComponent<ResearchProjectNode>.DelegateConnections<ResearchProjectItem>(this, _node)
                .ConnectWithValueDelegate(ref WithNodeData);

            ItemProgressComponent.DelegateConnections<ResearchProjectItem>(this, _progress)
                .ConnectWithProgressDelegate(ref WithProgress)
                .ConnectWithTextDelegate(ref WithProgressLabel)
                .ConnectWithHideDelegate(ref NoProgress);

            ItemTextComponent.DelegateConnections<ResearchProjectItem>(this, _discoveryPointsText)
                .ConnectWithTextDelegate(ref WithDiscoveryText);

            // Dropping the cached connector positions makes the next query rebuild them from the
            // current layout and node links.
            _leftConnectorPositions = null;
            _rightConnectorPositions = null;
        }

        public ResearchProjectItem WithVisibleDiscoveryText(bool visible)
        {
            // A missing discovery object is tolerated; the item is returned either way so the call
            // can sit in a chain.
            if (_discoveryPoints != null)
            {
                _discoveryPoints.SetActive(visible);
            }

            return this;
        }

        public ResearchProjectItem WithAvailability(bool available, bool finished)
        {
            _isAvailable = available;
            _isFinished = finished;
            // Finished projects rest in the theme's Okay colour, others in Dark; unavailable ones
            // are drawn at half opacity whether finished or not.
            _normalColor = !_isFinished ? _theme.Dark : _theme.Okay;

            _canvas.alpha = !_isAvailable ? 0.5f : 1f;

            // A selected item keeps its selection colour; only the resting colour it will return
            // to changes.
            _backgroundTop.color = !_isSelected ? _normalColor : _theme.Selection;
            _backgroundBottom.color = !_isSelected ? _normalColor : _theme.Selection;

            return this;
        }

        /// <summary>
        /// Subscriptions go to a private multicast delegate that OnPointerClick raises.
        /// </summary>
        event Action<ResearchProjectItem> IGUISelectable<ResearchProjectItem>.OnPointerClick
        {
            add
            {
                _clickEvent += value;
            }
            remove
            {
                _clickEvent -= value;
            }
        }

        void IGUISelectable<ResearchProjectItem>.OnDeselect()
        {
            _isSelected = false;
            // Returns to the resting colour chosen by the last WithAvailability call.
            _backgroundTop.color = _normalColor;
            _backgroundBottom.color = _normalColor;
        }

        void IGUISelectable<ResearchProjectItem>.OnSelect()
        {
            _isSelected = true;
            _backgroundTop.color = _theme.Selection;
            _backgroundBottom.color = _theme.Selection;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            // Hover highlighting is skipped while selected so it never replaces the selection
            // colour.
            if (!_isSelected)
            {
                if (_backgroundTop != null)
                {
                    _backgroundTop.color = _theme.Highlight;
                }

                if (_backgroundBottom != null)
                {
                    _backgroundBottom.color = _theme.Highlight;
                }
            }
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            if (!_isSelected)
            {
                if (_backgroundTop != null)
                {
                    _backgroundTop.color = _normalColor;
                }

                if (_backgroundBottom != null)
                {
                    _backgroundBottom.color = _normalColor;
                }
            }
        }

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData)
        {
            // With no subscribers a click does nothing.
            if (_clickEvent != null)
            {
                _clickEvent(this);
            }
        }

        /// <summary>
        /// Half the vertical spacing between neighbouring connector anchors, in the RectTransform's
        /// local units.
        /// </summary>
        private const float CONNECTOR_DISTANCE_HALF = 8f;

        /// <summary>
        /// Lazily filled world-space anchor lists; the left list shrinks as positions are handed
        /// out.
        /// </summary>
        private List<Vector2> _leftConnectorPositions;
        private List<Vector2> _rightConnectorPositions;

        /// <summary>
        /// Returns the remaining left anchor whose world y is nearest yPos and removes it, so
        /// successive calls give each incoming line its own slot. On a tie the earlier-listed
        /// anchor wins because the comparison is strict. Callers can take at most as many positions
        /// as were created.
        /// </summary>
        public Vector2 GetClosestConnectorPositionLeft(float yPos)
        {
            if (_leftConnectorPositions == null)
            {
                FillLeftConnectionPositions();
            }

            int closestIndex = 0;
            float smallestYDistance = float.MaxValue;
            for (int i = 0; i < _leftConnectorPositions.Count; i++)
            {
                float distance = Mathf.Abs(_leftConnectorPositions[i].y - yPos);
                if (smallestYDistance > distance)
                {
                    closestIndex = i;
                    smallestYDistance = distance;
                }
            }

            Vector2 position = _leftConnectorPositions[closestIndex];
            _leftConnectorPositions.RemoveAt(closestIndex);

            return position;
        }

        private void FillLeftConnectionPositions()
        {
            _leftConnectorPositions = new List<Vector2>();

            // Several predecessors are spread evenly over a band centred on the edge midpoint, and
            // the band grows with their count: 3 predecessors give t = 0, 0.5, 1 and local y of
            // 24, 0 and -24. With one predecessor or none, a single anchor sits at the middle of
            // the left edge.
            if (Node.PreviousNodes.Count > 1)
            {
                for (int i = 0; i < Node.PreviousNodes.Count; i++)
                {
                    // The count is at least 2 here, so the divisor is never zero.
                    float t = i / ((float)Node.PreviousNodes.Count - 1);
                    _leftConnectorPositions.Add(Rt.TransformPoint(new Vector2(-Rt.rect.width * 0.5f, Mathf.Lerp(Node.PreviousNodes.Count * CONNECTOR_DISTANCE_HALF, Node.PreviousNodes.Count * -CONNECTOR_DISTANCE_HALF, t))));
                }
            }
            else
            {
                _leftConnectorPositions.Add(Rt.TransformPoint(new Vector2(-Rt.rect.width * 0.5f, 0)));
            }
        }

        /// <summary>
        /// Unlike the left side, anchors are read by index and not consumed; index must be below
        /// the successor count, or 0 when there are fewer than two.
        /// </summary>
        public Vector2 GetConnectorPositionRight(int index)
        {
            if (_rightConnectorPositions == null)
            {
                FillRightConnectionPositions();
            }

            return _rightConnectorPositions[index];
        }

        private void FillRightConnectionPositions()
        {
            _rightConnectorPositions = new List<Vector2>();

            // Mirrors the left side at the right edge, using successors instead of predecessors.
            if (Node.SuccessiveNodes.Count > 1)
            {
                for (int i = 0; i < Node.SuccessiveNodes.Count; i++)
                {
                    float t = i / ((float)Node.SuccessiveNodes.Count - 1);
                    _rightConnectorPositions.Add(Rt.TransformPoint(new Vector2(Rt.rect.width * 0.5f, Mathf.Lerp(Node.SuccessiveNodes.Count * CONNECTOR_DISTANCE_HALF, Node.SuccessiveNodes.Count * -CONNECTOR_DISTANCE_HALF, t))));
                }
            }
            else
            {
                _rightConnectorPositions.Add(Rt.TransformPoint(new Vector2(Rt.rect.width * 0.5f, 0)));
            }
        }

        public float GetTop(RectTransform refTransform)
        {
            // Converts the item's centre into refTransform's local space and adds half the item's
            // own rect height; a centre at local y 200 with height 80 gives a top of 240, and
            // GetBottom gives 160.
            return (refTransform.InverseTransformPoint(Rt.position) + new Vector3(0f, Rt.rect.height * 0.5f, 0f)).y;
        }

        public float GetBottom(RectTransform refTransform)
        {
            return (refTransform.InverseTransformPoint(Rt.position) - new Vector3(0f, Rt.rect.height * 0.5f, 0f)).y;
        }

        /// <summary>
        /// The conversion to Vector2 drops z from the world position.
        /// </summary>
        public Vector2 WorldCenter => Rt.position;
    }
}
