/*
 * Base for one piece of page content: Initialize stores its data and RectTransform and then calls
 * the InitializeImpl hook, and the layout sizes it through SetWidth.
 */
using UnityEngine;
using UnityEngine.UI;
namespace GalroLio.GoodCompanion
{
    public class GoodCompanionElement : MonoBehaviour
    {
        protected GoodCompanionElementData _elementData;
        protected RectTransform _rectTransform;

        public void Initialize(GoodCompanionElementData elementData)
        {
            _elementData = elementData;
            _rectTransform = GetComponent<RectTransform>();

            InitializeImpl();
        }

        protected virtual void InitializeImpl()
        {

        }

        public int GridWidth
        {
            get { return _elementData.GridWidth; }
        }

        /// <summary>
        /// The height is LineHeight lines of LINE_HEIGHT, or 1 when LineHeight is zero or less. For
        /// example, a LineHeight of 3 gives 3 × 32 = 96.
        /// </summary>
        public virtual void SetWidth(float width)
        {
            float height = _rectTransform.sizeDelta.y;
            if (_elementData.LineHeight > 0)
            {
                height = _elementData.LineHeight * GoodCompanionLayout.LINE_HEIGHT;
            }
            else
            {
                height = 1f;
            }
            
            _rectTransform.sizeDelta = new Vector2(width, height);
        }
    }
}
