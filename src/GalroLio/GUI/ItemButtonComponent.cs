using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalroLio.GUI
{
    /// <summary>
    /// Wraps one optional button so an item sets its click listener through setter delegates;
    /// every call is a no-op when no button is assigned.
    /// </summary>
    [Serializable]
    public sealed class ItemButtonComponent
    {
        //========================================
        // DELEGATES
        //========================================

        public delegate TItem SetListener<TItem>(UnityAction listener);
        public delegate TItem SetListenerWithArgument<TItem, TArg>(UnityAction<TArg> listener);
        public delegate TItem Hide<TItem>();

        /// <summary>
        /// Binds the delegate slots of an item of type TItem to this component; each bound delegate
        /// returns that item so calls can be chained.
        /// </summary>
        public class Connector<TItem>
        {
            ItemButtonComponent _itemComponent;
            TItem _item;

            //========================================
            // CONSTRUCTOR
            //========================================

            public Connector(TItem item, ItemButtonComponent itemComponent)
            {
                _itemComponent = itemComponent;
                _item = item;
            }

            //========================================
            // PRIVATE METHODS
            //========================================

            /// <summary>
            /// The new listener replaces the one set before, so a pooled item does not keep the
            /// listener of its earlier use. Setting a listener also shows the button.
            /// </summary>
            TItem WithListener(UnityAction listener)
            {
                if (_itemComponent.IsReferenceSet == false)
                    return _item;

                _itemComponent.Button.gameObject.SetActive(true);
                _itemComponent.Button.OnClick.RemoveAllListeners();
                _itemComponent.Button.OnClick.AddListener(listener);

                return _item;
            }

            /// <summary>
            /// The listener gets this item when the button is clicked.
            /// </summary>
            TItem WithListenerAndItem(UnityAction<TItem> listener)
            {
                return WithListener(() => listener(_item));
            }

            TItem Hide()
            {
                if (_itemComponent.IsReferenceSet)
                {
                    _itemComponent.Button.gameObject.SetActive(false);
                }

                return _item;
            }

            //========================================
            // PUBLIC METHODS
            //========================================

            public Connector<TItem> ConnectWithClickListenerDelegate(ref SetListener<TItem> listenerDelegate)
            {
                listenerDelegate = WithListener;
                return this;
            }

            public Connector<TItem> ConnectWithClickListenerDelegate(ref SetListenerWithArgument<TItem, TItem> listenerDelegate)
            {
                listenerDelegate = WithListenerAndItem;
                return this;
            }

            public Connector<TItem> ConnectWithHideDelegate(ref Hide<TItem> hideDelegate)
            {
                hideDelegate = this.Hide;
                return this;
            }
        }

        //========================================
        // VARIABLES
        //========================================

        [SerializeField]
        private GUIButton _button;

        //========================================
        // GETTER/SETTER
        //========================================

        public GUIButton Button { get { return _button; } }
        private bool IsReferenceSet { get { return _button != null; } }

        //========================================
        // FACTORIES
        //========================================

        public static Connector<TItem> DelegateConnections<TItem>(TItem item, ItemButtonComponent component)
        {
            return new Connector<TItem>(item, component);
        }
    }
}
