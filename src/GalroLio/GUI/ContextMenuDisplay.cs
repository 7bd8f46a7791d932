using System;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The context menu of a world object, shown at a screen position with the object's name. It
    /// closes on request or when its object is gone, and tells listeners when it has closed.
    /// </summary>
    [GUIElement(Type = ElementType.Widget)]
    public class ContextMenuDisplay : MonoBehaviour, SessionManager.ISessionLifetime
    {
        public event Action ContextMenuClosed = delegate { };

        [SerializeField] private RectTransform _menu;
        [SerializeField] private TextMeshProUGUI _title;

        private SessionManager _session;
        private uint _entity;

        public bool IsOpen { get; private set; }

        public void Initialize(SessionManager session)
        {
            _session = session;
            _menu.gameObject.SetActive(IsOpen);
        }

        public void InitializeSessionLifetime(SessionManager session)
        {
            session.RegisterAtSession(this);
        }

        public void OnSessionEnded()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Opening on another object while open moves the menu there.
        /// </summary>
        public void OpenContextMenu(Vector3 screenPosition, uint entity)
        {
            _entity = entity;
            _menu.position = screenPosition;

            if (_session.StateSync.TryGetStateOfObject(entity, StateType.Name, out var buffer))
            {
                _title.text = engineflats.NameState.GetRootAsNameState(buffer).Name.LocalizeAndParse();
            }
            else
            {
                _title.text = string.Empty;
            }

            _menu.gameObject.SetActive(true);
            IsOpen = true;
        }

        public void CloseContextMenu()
        {
            if (!IsOpen)
            {
                return;
            }

            IsOpen = false;
            _menu.gameObject.SetActive(false);
            ContextMenuClosed();
        }

        public void DoLateUpdate()
        {
            if (IsOpen && _session.IDManager.GetObject(_entity) == null)
            {
                CloseContextMenu();
            }
        }
    }
}
