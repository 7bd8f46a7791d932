/*
 * A market entry that can be selected. Initialize binds the fluent setters WithName, WithPhase,
 * WithFunctionIcon and WithProductType to their components so callers can chain configuration. The
 * other With methods switch discovery mode, the connection lines and discovery progress, and each
 * returns the item so calls can be chained. Pointer enter and exit and select and deselect only
 * record flags. Clicks are passed, with the item itself, to the subscribers of the explicitly
 * implemented IGUISelectable event.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Utilities;

namespace GalroLio.GUI
{
    public class MarketSelectionItem : ItemComposition, IGUISelectable<MarketSelectionItem>, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
    {
        [SerializeField] private UITheme _theme;
        
        [SerializeField] private GameObject[] _connectionLines;
        [SerializeField] private GameObject _dashedCircle;
        [SerializeField] private ProgressBar _progressBar;
        [SerializeField] private ItemTextComponent _nameLabel;
        [SerializeField] private ItemTextComponent _levelLabel;
        public ItemTextComponent.SetText<MarketSelectionItem> WithName;
        public ItemTextComponent.SetText<MarketSelectionItem> WithPhase;
        
        [SerializeField] private ItemImageComponent _functionIcon;
        public ItemImageComponent.SetSprite<MarketSelectionItem> WithFunctionIcon;
        private ItemDataComponent<Assets.ProductType> _productType = new ItemDataComponent<Assets.ProductType>();
        public ItemDataComponent<Assets.ProductType>.SetData<MarketSelectionItem> WithProductType;
        
        private bool _hover;
        private bool _selected;
        
        private Action<MarketSelectionItem> _clickEvent;

        public string Name => _nameLabel.Text;
        public Assets.ProductType ProductType => _productType.Value;
        
        /// <summary>
        /// The public With delegates are passed by ref, so the connection calls can assign them.
        /// They are meant to be used only after this method has run.
        /// </summary>
        public override void Initialize()
        {
            ItemTextComponent.DelegateConnections<MarketSelectionItem>(this, _nameLabel)
                .ConnectWithTextDelegate(ref WithName);
            ItemTextComponent.DelegateConnections<MarketSelectionItem>(this, _levelLabel)
                .ConnectWithTextDelegate(ref WithPhase);
            
            ItemImageComponent.DelegateConnections<MarketSelectionItem>(this, _functionIcon)
                .ConnectWithSpriteDelegate(ref WithFunctionIcon);
            // ProductType reads back whatever value was set through WithProductType.
            ItemDataComponent<Assets.ProductType>.DelegateConnections<MarketSelectionItem>(this, _productType).ConnectWithValueDelegate(ref WithProductType);
        }
        
        /// <summary>
        /// Discovery mode shows the progress bar and dashed circle and hides the icon, name and
        /// level. Passing false reverses all five.
        /// </summary>
        public MarketSelectionItem WithDiscoveryMode(bool discoveryMode)
        {
            _progressBar.gameObject.SetActive(discoveryMode);
            _dashedCircle.SetActive(discoveryMode);

            _functionIcon.Image.gameObject.SetActive(!discoveryMode);
            _nameLabel.TextObject.gameObject.SetActive(!discoveryMode);
            _levelLabel.TextObject.gameObject.SetActive(!discoveryMode);
            return this;
        }

        /// <summary>
        /// Index 0 is the left line and index 1 the right, so the array needs at least two entries.
        /// </summary>
        public MarketSelectionItem WithConnectionLineVisibility(bool left, bool right)
        {
            _connectionLines[0].SetActive(left);
            _connectionLines[1].SetActive(right);
            return this;
        }

        /// <summary>
        /// Shows the progress bar whatever the discovery mode is, with a label such as "40 / 100".
        /// A later WithDiscoveryMode(false) hides it again, so the order of calls matters.
        /// </summary>
        public MarketSelectionItem WithDiscoveryProgress(ushort discoveryPoints, int nextProduct)
        {
            _progressBar.gameObject.SetActive(true);
            _progressBar.SetCounter(discoveryPoints, nextProduct);
            _progressBar.SetLabel($"{discoveryPoints} / {nextProduct}");
            
            return this;
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData) => _hover = true;
        void IPointerExitHandler.OnPointerExit(PointerEventData eventData) => _hover = false;

        /// <summary>
        /// The interface event is routed to the private delegate, and the public OnPointerClick
        /// below raises it.
        /// </summary>
        event Action<MarketSelectionItem> IGUISelectable<MarketSelectionItem>.OnPointerClick
        {
            add => _clickEvent += value;
            remove => _clickEvent -= value;
        }
        /// <summary>
        /// Also implements IPointerClickHandler. With no subscribers a click does nothing.
        /// </summary>
        public void OnPointerClick(PointerEventData eventData) => _clickEvent?.Invoke(this);

        void IGUISelectable<MarketSelectionItem>.OnSelect() => _selected = true;

        void IGUISelectable<MarketSelectionItem>.OnDeselect() => _selected = false;
    }
}
