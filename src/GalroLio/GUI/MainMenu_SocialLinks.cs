/*
 * Wires eight social link buttons when the object wakes. A click opens a fixed web address in the
 * system browser through Application.OpenURL, and pointer enter and exit play a short scale tween.
 * Each listener captures its own button, so the shared EnterFX and ExitFX tween whichever button
 * raised the event. Awake adds listeners without removing any and runs once per instance.
 */
using DG.Tweening;
using UnityEngine;

namespace GalroLio.GUI
{
    public class MainMenu_SocialLinks : MonoBehaviour
    {
        [SerializeField]
        private GUIButtonSimple _buttonGarsaVex;

        [SerializeField]
        private GUIButtonSimple _buttonTwitter;

        [SerializeField]
        private GUIButtonSimple _buttonTwitch;

        [SerializeField]
        private GUIButtonSimple _buttonDiscord;

        [SerializeField]
        private GUIButtonSimple _buttonFacebook;

        [SerializeField]
        private GUIButtonSimple _buttonGamepedia;

        [SerializeField]
        private GUIButtonSimple _buttonReddit;

        [SerializeField]
        private GUIButtonSimple _buttonSteam;

        /// <summary>
        /// Each button gets three listeners: click, pointer enter and pointer exit.
        /// </summary>
        private void Awake()
        {
            _buttonGarsaVex.OnClick.AddListener(() => OpenURL("https://www.studio.example"));
            _buttonGarsaVex.OnEnter.AddListener(() => EnterFX(_buttonGarsaVex));
            _buttonGarsaVex.OnExit.AddListener(() => ExitFX(_buttonGarsaVex));

            _buttonTwitter.OnClick.AddListener(() => OpenURL("https://twitter.com/example_studio"));
            _buttonTwitter.OnEnter.AddListener(() => EnterFX(_buttonTwitter));
            _buttonTwitter.OnExit.AddListener(() => ExitFX(_buttonTwitter));

            _buttonTwitch.OnClick.AddListener(() => OpenURL("https://www.twitch.tv/examplestudio"));
            _buttonTwitch.OnEnter.AddListener(() => EnterFX(_buttonTwitch));
            _buttonTwitch.OnExit.AddListener(() => ExitFX(_buttonTwitch));

            _buttonDiscord.OnClick.AddListener(() => OpenURL("https://discord.gg/example"));
            _buttonDiscord.OnEnter.AddListener(() => EnterFX(_buttonDiscord));
            _buttonDiscord.OnExit.AddListener(() => ExitFX(_buttonDiscord));

            _buttonFacebook.OnClick.AddListener(() => OpenURL("https://www.facebook.com/ExampleStudioGames/"));
            _buttonFacebook.OnEnter.AddListener(() => EnterFX(_buttonFacebook));
            _buttonFacebook.OnExit.AddListener(() => ExitFX(_buttonFacebook));

            _buttonGamepedia.OnClick.AddListener(() => OpenURL("https://example.gamepedia.com"));
            _buttonGamepedia.OnEnter.AddListener(() => EnterFX(_buttonGamepedia));
            _buttonGamepedia.OnExit.AddListener(() => ExitFX(_buttonGamepedia));

            _buttonReddit.OnClick.AddListener(() => OpenURL("https://www.reddit.com/r/example/"));
            _buttonReddit.OnEnter.AddListener(() => EnterFX(_buttonReddit));
            _buttonReddit.OnExit.AddListener(() => ExitFX(_buttonReddit));

            _buttonSteam.OnClick.AddListener(() => OpenURL("https://steamcommunity.com/app/STEAM_APP_ID"));
            _buttonSteam.OnEnter.AddListener(() => EnterFX(_buttonSteam));
            _buttonSteam.OnExit.AddListener(() => ExitFX(_buttonSteam));
        }

        /// <summary>
        /// Returns the button to normal size over 0.2 seconds with an OutBack ease, which
        /// overshoots slightly before settling.
        /// </summary>
        private void ExitFX(GUIButtonSimple pButton)
        {

            // DOKill first stops any running tween on the transform, so a quick enter followed by
            // an exit does not leave two tweens fighting over the scale.
            _ = pButton.transform.DOKill();
            _ = pButton.transform.DOScale(1.0f, 0.2f).SetEase(Ease.OutBack);
        }

        private void EnterFX(GUIButtonSimple pButton)
        {
            _ = pButton.transform.DOKill();
            // Enlarges the button to 1.2 times its size over 0.2 seconds.
            _ = pButton.transform.DOScale(1.2f, 0.2f).SetEase(Ease.OutBack);
        }

        void OpenURL(string pUrl)
        {
            Application.OpenURL(pUrl);
        }
    }
}
