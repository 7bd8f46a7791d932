using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Holds one value of an item (an ID, an index, a type) and sets it through a setter delegate
    /// that returns the item, like the other item components.
    /// </summary>
    [Serializable]
    public sealed class ItemDataComponent<T>
    {
        //========================================
        // DELEGATES
        //========================================

        public delegate TItem SetData<TItem>(T value);

        /// <summary>
        /// Binds the delegate slots of an item of type TItem to this component; each bound delegate
        /// returns that item so calls can be chained.
        /// </summary>
        public class Connector<TItem>
        {
            ItemDataComponent<T> _itemComponent;
            TItem _item;

            //========================================
            // CONSTRUCTOR
            //========================================

            public Connector(TItem item, ItemDataComponent<T> itemComponent)
            {
                _itemComponent = itemComponent;
                _item = item;
            }

            //========================================
            // PRIVATE METHODS
            //========================================

            TItem WithValue(T value)
            {
                _itemComponent.SetValue(value);
                return _item;
            }

            //========================================
            // PUBLIC METHODS
            //========================================

            public Connector<TItem> ConnectWithValueDelegate(ref SetData<TItem> valueDelegate)
            {
                valueDelegate = WithValue;
                return this;
            }
        }

        //========================================
        // VARIABLES
        //========================================

        [SerializeField]
        private T _value;

        /// <summary>
        /// Raised with the new value whenever a different value is set.
        /// </summary>
        public event Action<T> ValueChanged;

        //========================================
        // GETTER/SETTER
        //========================================

        /// <summary>
        /// Setting a different value raises ValueChanged.
        /// </summary>
        public T Value
        {
            get { return _value; }
            set { SetValue(value); }
        }

        private void SetValue(T value)
        {
            if (EqualityComparer<T>.Default.Equals(_value, value))
            {
                return;
            }

            _value = value;

            if (ValueChanged != null)
            {
                ValueChanged(value);
            }
        }

        //========================================
        // FACTORIES
        //========================================

        public static Connector<TItem> DelegateConnections<TItem>(TItem item, ItemDataComponent<T> component)
        {
            return new Connector<TItem>(item, component);
        }

        public Connector<TItem> DelegateConnections<TItem>(TItem item)
        {
            return DelegateConnections(item, this);
        }
    }
}
