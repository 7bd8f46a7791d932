/*
 * Runs the newsroom sequence that presents a level or challenge result. Each Present call first
 * resets cameras, logos and screens. It then plays the intro on the medium shot and stores the
 * intro's length. A coroutine tied to this object waits that length plus one second. It then
 * switches to the wide shot and shows the matching results screen and sound. Because Reset stops
 * this object's coroutines, a new Present call replaces a pending conclusion rather than adding a
 * second one.
 */
using System.Collections;
using System.Collections.Generic;
using AdvancedCoroutines;
using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
    public class NewsRoomManager : MonoBehaviour
    {
        [SerializeField] private NoddyAnimation _noddy;

        [SerializeField] private Camera _cameraWideShot;
        [SerializeField] private GameObject _tvlogoWideShot;
        [SerializeField] private Camera _cameraMediumShot;
        [SerializeField] private GameObject _tvlogoMediumShot;

        [Header("Screens")]
        [SerializeField] private NewsRoomScreen _introScreen;
        [SerializeField] private NewsRoomScreen_Challenge _challengeScreen;
        [SerializeField] private NewsRoomScreen_Campaign _campaignScreen;

        /// <summary>
        /// Set by StartIntro before the conclusion coroutine starts, and read by that coroutine as
        /// its wait length.
        /// </summary>
        private float _introlength;

        public void PresentChallengeResult(LevelData challengeData, engineflats.ProgressState progress)
        {
            // Must run before the coroutine starts, because the coroutine's delay depends on the
            // intro length that this call records.
            StartIntro();

            CoroutineManager.StartCoroutine(
                PlayDelayed_ChallengeConclusion(challengeData, progress), gameObject);
        }

        public void PresentCampaignLevelResult(bool success, LevelData levelData, engineflats.ProgressState progress)
        {
            StartIntro();

            CoroutineManager.StartCoroutine(
                PlayDelayed_CampaignLevelConclusion(success, levelData, progress), gameObject);
        }

        private void StartIntro()
        {
            Reset();
            _introlength = PlayScene_Intro();
        }

        public void Reset()
        {
            // Stops conclusions still waiting from an earlier Present call, so they cannot switch
            // screens during the new intro.
            CoroutineManager.StopAllCoroutines(gameObject);
            _noddy.Reset();
            _cameraWideShot.gameObject.SetActive(false);
            _tvlogoWideShot.SetActive(false);
            _cameraMediumShot.gameObject.SetActive(false);
            _tvlogoMediumShot.SetActive(false);
            _introScreen.gameObject.SetActive(false);
            _challengeScreen.gameObject.SetActive(false);
            _campaignScreen.gameObject.SetActive(false);
        }

        public void GoOnAir()
        {
            // Switches to the medium shot and restarts the intro screen animation from its first
            // frame.
            _challengeScreen.gameObject.SetActive(false);
            SetCamera(NewsRoomCameraView.mediumShot);
            _introScreen.gameObject.SetActive(true);
            _introScreen.PlayScreen();
        }
        

        private IEnumerator PlayDelayed_ChallengeConclusion(LevelData challengeData, engineflats.ProgressState progress)
        {
            // If the intro reports 3.5 seconds, the conclusion starts 4.5 seconds after the
            // Present call.
            yield return new Wait(_introlength + 1.0f);
            PlayScene_ChallengeConclusion(challengeData, progress);
        }

        private IEnumerator PlayDelayed_CampaignLevelConclusion(bool success, LevelData levelData, engineflats.ProgressState progress)
        {
            yield return new Wait(_introlength + 1.0f);
            PlayScene_CampaignLevelConclusion(success, levelData, progress);
        }


        private void SetCamera(NewsRoomCameraView pViewType)
        {
            // Turns off both cameras and both logos before enabling one pair, so only one view is
            // active at a time; any other enum value leaves all of them off.
            _cameraMediumShot.gameObject.SetActive(false);
            _tvlogoMediumShot.SetActive(false);
            _cameraWideShot.gameObject.SetActive(false);
            _tvlogoWideShot.SetActive(false);
            switch (pViewType)
            {
                case NewsRoomCameraView.wideShot:
                    _cameraWideShot.gameObject.SetActive(true);
                    _tvlogoWideShot.SetActive(true);
                    break;
                case NewsRoomCameraView.mediumShot:
                    _cameraMediumShot.gameObject.SetActive(true);
                    _tvlogoMediumShot.SetActive(true);
                    break;
            }
        }

        private float PlayScene_Intro()
        {
            GoOnAir();
            // The intro length comes from the presenter's intro, and StartIntro stores it as the
            // conclusion delay.
            return _noddy.PlayIntro();
        }

        private void PlayScene_ChallengeConclusion(LevelData levelData, engineflats.ProgressState progress)
        {
            _introScreen.gameObject.SetActive(false);
            _campaignScreen.gameObject.SetActive(false);
            // Hides the screens of the other sequence first, so only the challenge screen shows on
            // the wide shot.
            SetCamera(NewsRoomCameraView.wideShot);
            _challengeScreen.gameObject.SetActive(true);
            _challengeScreen.ShowResults(levelData, progress);

            // Challenge results choose the sound from the progress state, while campaign results
            // use the success flag.
            _noddy.PlaySound(progress.CurrentState);
        }

        private void PlayScene_CampaignLevelConclusion(bool success, LevelData levelData, engineflats.ProgressState progress)
        {
            _introScreen.gameObject.SetActive(false);
            _challengeScreen.gameObject.SetActive(false);
            SetCamera(NewsRoomCameraView.wideShot);
            _campaignScreen.gameObject.SetActive(true);
            _campaignScreen.ShowResults(levelData, progress);

            _noddy.PlaySound(success);
        }
    }
}
