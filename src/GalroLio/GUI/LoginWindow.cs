using System;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Shown by GameRoot for a session started with the login window: asks for user, host and port of the
    /// game server to join (Return moves on to the next field, and on the last one logs in), then shows
    /// that the session is connecting.
    /// </summary>
    [GUIElement(Type = ElementType.Misc)]
    public class LoginWindow : MonoBehaviour
    {
        public enum WindowState
        {
            EnterCredentials,
            Connecting
        }

        [SerializeField] private GameObject _credentials;
        [SerializeField] private TMP_InputField _user;
        [SerializeField] private TMP_InputField _host;
        [SerializeField] private TMP_InputField _port;
        [SerializeField] private GUIButton _loginButton;
        [SerializeField] private GameObject _connecting;

        /// <summary>
        /// User, host and port as typed.
        /// </summary>
        public event Action<string, string, string> LoginRequested = delegate { };

        private void Awake()
        {
            _loginButton.OnClick.AddListener(RequestLogin);
            _user.onSubmit.AddListener(text => _host.ActivateInputField());
            _host.onSubmit.AddListener(text => _port.ActivateInputField());
            _port.onSubmit.AddListener(text => RequestLogin());
        }

        public void ChangeState(WindowState state)
        {
            _credentials.SetActive(state == WindowState.EnterCredentials);
            _connecting.SetActive(state == WindowState.Connecting);

            if (state == WindowState.EnterCredentials)
            {
                _user.ActivateInputField();
            }
        }

        private void RequestLogin()
        {
            LoginRequested(_user.text, _host.text, _port.text);
        }
    }
}
