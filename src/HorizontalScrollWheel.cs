/*
 * Turns mouse-wheel input over this object into horizontal scrolling of the assigned ScrollRect.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class HorizontalScrollWheel : MonoBehaviour, IScrollHandler
 {
     [SerializeField] private ScrollRect _scrollRect;

     /* ---------- INTERFACE IMPLEMENTATION -------------------------------- */
     void IScrollHandler.OnScroll(PointerEventData eventData)
     {
         float velocity = _scrollRect.scrollSensitivity * eventData.scrollDelta.y;
         float contentWidth = _scrollRect.content.rect.size.x;

         // Dividing by the content width makes each step a fixed size in pixels: sensitivity 10,
         // wheel delta 1 and width 1000 move the position by 0.01.
         _scrollRect.horizontalNormalizedPosition += velocity / contentWidth;
     }
 }
