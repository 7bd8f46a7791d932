/*
 * Outlines the scene entity whose ID is embedded in the TextMeshPro link under the mouse. Pointer
 * enter and exit set a hovering flag, and while it is set LateUpdate hit-tests the pointer against
 * the text's links every frame, parses an entity number from the link ID and passes it to
 * UpdateOutline. UpdateOutline and the IHoverOutline callbacks share the current entity and the
 * OutlineManager. An outline is drawn only while HoverStart has attached a manager, and HoverEnd
 * or destruction turns it off. Throughout, 0 means no entity.
 */
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    public class OutlineTextLink : MonoBehaviour, IHoverOutline, IPointerEnterHandler, IPointerExitHandler
    {
        [SerializeField] private TMP_Text _text;
        private bool _hovering;

        private uint _currentHoveringEntity;
        private OutlineManager _outlineManager;


        private void LateUpdate()
        {
            if (_hovering)
            {
                this.CheckLinkUnderPointer();
            }
        }

        private void CheckLinkUnderPointer()
        {
            // Stays 0 when the pointer is over no link, the link ID has no "[e:" tag or the number
            // does not parse, and 0 turns off any current outline.
            uint newHoveringEntity = 0;

            int intersectingLinkIndex = TMP_TextUtilities.FindIntersectingLink(_text, Input.mousePosition,
                null);

            if (intersectingLinkIndex >= 0)
            {
                TMP_LinkInfo linkInfo = _text.textInfo.linkInfo[intersectingLinkIndex];
                string linkID = linkInfo.GetLinkID();
                // the linkID we expect is something like "[e:409]:Republic:2"
                // so we need to look for "[e:" and then read until the ']'
                int entityNumStartIndex = linkID.IndexOf("[e:", System.StringComparison.Ordinal);
                if (entityNumStartIndex != -1)
                {
                    int entityStrEndIndex = linkID.IndexOf(']', entityNumStartIndex); // don't need + 3 bc we skip 3 chars in call to Substring
                    // Example: for "x[e:12]" the tag starts at 1 and ']' is at 6, so Substring(4,
                    // 6 - 1 - 3) yields "12".
                    string entityStr = linkID.Substring(entityNumStartIndex + 3,
                        entityStrEndIndex - entityNumStartIndex - 3);
                    if (uint.TryParse(entityStr, out uint hoveredEntity))
                    {
                        newHoveringEntity = hoveredEntity;
                    }
                }
            }

            this.UpdateOutline(newHoveringEntity);
        }

        void IPointerEnterHandler.OnPointerEnter(PointerEventData eventData)
        {
            _hovering = true;
        }

        void IPointerExitHandler.OnPointerExit(PointerEventData eventData)
        {
            _hovering = false;
        }

        private void UpdateOutline(uint newHoveringEntity)
        {
            // Acts only on a change, so the manager gets one off call and one on call per switch
            // rather than a call every frame.
            if (newHoveringEntity != _currentHoveringEntity)
            {
                if (_outlineManager != null)
                {
                    if (_currentHoveringEntity != 0)
                    {
                        _outlineManager.SetObjectOutline(_currentHoveringEntity, false);
                    }

                    if (newHoveringEntity != 0)
                    {
                        _outlineManager.SetObjectOutline(newHoveringEntity, true);
                    }
                }

                // Recorded even with no manager attached, so HoverStart can outline the entity
                // that is already under the pointer.
                _currentHoveringEntity = newHoveringEntity;
            }
        }

        void IHoverOutline.HoverStart(OutlineManager outlineManager)
        {
            _outlineManager = outlineManager;
            if (_currentHoveringEntity != 0)
            {
                _outlineManager.SetObjectOutline(_currentHoveringEntity, true);
            }
        }

        void IHoverOutline.HoverEnd()
        {
            if (_currentHoveringEntity != 0)
            {
                _outlineManager.SetObjectOutline(_currentHoveringEntity, false);
            }

            _outlineManager = null;
        }

        private void OnDestroy()
        {
            if (_outlineManager != null)
            {
                if (_currentHoveringEntity != 0)
                {
                    _outlineManager.SetObjectOutline(_currentHoveringEntity, false);
                }
                _outlineManager.HoverOutlineDestroyed(this);
            }
        }
    }
}
