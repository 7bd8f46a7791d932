/*
 * Connects the main menu to the game. Menu requests to start, load, save, pause or quit become
 * StartParams handed to GameRoot.InitializeSession, calls on the current session's managers, or
 * backend shutdown calls. Initialize must run before any other member, because every path reads
 * the stored GameRoot or menu. When a session already exists, loading does not start a new one
 * directly: it registers a load as a post-session action and then ends the session. Remote
 * savegame lists arrive asynchronously, and only the reply carrying the stored request ID is
 * decoded and passed back to the menu.
 */
using DG.Tweening;
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// Implements the menu's control interface explicitly, so most members are reachable only
    /// through MainMenu.IControl; Initialize, StartHeadstartGame and IsSessionRunning are public on
    /// the class itself.
    /// </summary>
    public class MainMenuController : MainMenu.IControl
    {
        private GameRoot _root;
        private IMainMenu _menu;

        /// <summary>
        /// ID of the latest savegame-list request; each new send overwrites it, so replies to older
        /// requests are ignored.
        /// </summary>
        private ushort _getSavegamesRequestId;

        public void Initialize(GameRoot gameroot, IMainMenu menu)
        {
            _root = gameroot;
            _menu = menu;
        }

        bool MainMenu.IControl.HasSavegame()
        {
            // False when no session exists, so the menu can ask before any game has started.
            return _root.CurrentSession != null && _root.CurrentSession.SaveManager.HasSavegame();
        }

        void MainMenu.IControl.StartGame(MainMenu.StartMode mode, bool useLoginWindow)
        {
            BackendThreadManager.StartParams startParams = new BackendThreadManager.StartParams();
            // Only single-player gets the freeplay mod; other modes keep the Mod of a new,
            // unmodified StartParams.
            if (mode == MainMenu.StartMode.Singleplayer)
            {
                startParams.Mod = "base/freeplay";
            }
            _root.InitializeSession(mode, startParams, useLoginWindow);
        }

        /// <summary>
        /// Starts a fresh single-player game with the freeplay mod, no savegame and no login
        /// window.
        /// </summary>
        public void StartHeadstartGame()
        {
            BackendThreadManager.StartParams startParams = new BackendThreadManager.StartParams();
            startParams.Savegame = null;
            startParams.Mod = "base/freeplay";
            bool useLoginWindow = false;

            _root.InitializeSession(MainMenu.StartMode.SingleplayerWithMod, startParams, useLoginWindow);
        }

        void MainMenu.IControl.StartChallengeGame(LevelData challenge)
        {
            BackendThreadManager.StartParams startParams = new BackendThreadManager.StartParams();
            // The challenge's savegame is passed with Load set to false and SingleSave set to
            // true, and its script name becomes the mod.
            startParams.Load = false;
            startParams.Savegame = challenge.Savegame;
            startParams.SingleSave = true;
            startParams.Mod = challenge.ScriptName;
            bool useLoginWindow = false;
            _root.InitializeSession(MainMenu.StartMode.SingleplayerWithMod, startParams, useLoginWindow);
        }

        void MainMenu.IControl.LoadGame(string savePath, bool asMultiplayer, bool useLoginWindow, bool singleSave)
        {
            // With a session running, the load is deferred: the parameters are registered as a
            // LoadSaveGame post-session action before QuitSession ends the session, so these two
            // calls must stay in this order.
            if (_root.CurrentSession != null)
            {
                BackendThreadManager.StartParams actionParameter = new BackendThreadManager.StartParams();
                actionParameter.Load = true;
                actionParameter.Savegame = savePath;
                actionParameter.SingleSave = singleSave;
                _root.CurrentSession.PostSessionActions.RegisterPostSessionAction(PostSessionActionManager.ActionType.LoadSaveGame, actionParameter);
                QuitSession();
            }
            else
            {
                // With no session, a new one is started directly, multiplayer or single-player as
                // requested.
                MainMenu.StartMode type = asMultiplayer ? MainMenu.StartMode.Multiplayer : MainMenu.StartMode.Singleplayer;
                BackendThreadManager.StartParams startParams = new BackendThreadManager.StartParams();
                startParams.Load = true;
                startParams.Savegame = savePath;
                startParams.SingleSave = singleSave;
                _root.InitializeSession(type, startParams, useLoginWindow);
            }

        }

        void MainMenu.IControl.SaveGame(string savegame)
        {
            if (_root.CurrentSession != null)
            {
                // Saving is asynchronous, and the menu is told only on success; a failed save
                // gives no feedback here, and with no session nothing is saved.
                _root.CurrentSession.SaveManager.SaveGame(savegame, delegate (bool success)
                                                                        {
                                                                            if (success)
                                                                            {
                                                                                _menu.ShowGameSaved();
                                                                            }
                                                                        });
            }
        }

        bool MainMenu.IControl.DeleteSaveGame(string savegame)
        {
            // Deletes through the native interface and returns its result; this path needs no
            // session.
            return DLLInterface.DeleteSavegame(savegame);
        }

        void MainMenu.IControl.SetPostSessionAction(PostSessionActionManager.ActionType action, BackendThreadManager.StartParams actionParameter)
        {
            // Silently ignored when no session exists.
            if (_root.CurrentSession != null)
            {
                _root.CurrentSession.PostSessionActions.RegisterPostSessionAction(action, actionParameter);
            }
        }

        void MainMenu.IControl.QuitSession()
        {
            QuitSession();
        }

        void MainMenu.IControl.QuitToDesktop()
        {
            // The backend is closed before the application quits.
            BackendThreadManager.CloseBackend();
            Application.Quit();
        }

        /// <summary>
        /// Shared by the interface's QuitSession and by LoadGame: terminates the session state if
        /// there is one, then closes the backend in every case.
        /// </summary>
        void QuitSession()
        {
            if (_root.SessionState != null)
            {
                _root.SessionState.Terminate();
            }

            BackendThreadManager.CloseBackend();
        }

        public bool IsSessionRunning()
        {
            // True only while a session exists and its state machine sits in its running state;
            // SendPauseGame applies the same test before sending.
            return _root.CurrentSession != null && _root.SessionState.State != null && _root.SessionState.State == _root.SessionState.RunningState;
        }

        SavegameInfo[] MainMenu.IControl.GetLocalSavegames()
        {
            return SaveManager.GetLocalSavegames();
        }

        void MainMenu.IControl.SendGetRemoteSavegames()
        {
            if (_root.CurrentSession != null)
            {
                // The reply is handled by ReceiveGetRemoteSavegames; with no session no request is
                // sent, and the menu receives no list.
                _getSavegamesRequestId = _root.CurrentSession.MsgSender.Requests.SendGetSavegamesRequest(ReceiveGetRemoteSavegames);
            }
        }

        void MainMenu.IControl.SendPauseGame(bool pause)
        {
            if (_root.CurrentSession != null && _root.SessionState.State != null && _root.SessionState.State == _root.SessionState.RunningState)
            {
                _root.CurrentSession.MsgSender.SendPauseMessage(pause);
            }
        }

        void ReceiveGetRemoteSavegames(UInt16 requestID, byte[] content, int offset)
        {
            // Drops replies to any request except the most recent one.
            if(requestID != _getSavegamesRequestId)
            {
                return;
            }
            // Reads the reply as a FlatBuffers SavegamesAnswer starting at offset in content;
            // filename, play time in days and save timestamp are parallel vectors read at the same
            // index.
            FlatBuffers.ByteBuffer byteBuffer = new FlatBuffers.ByteBuffer(content, offset);
            engineflats.SavegamesAnswer SA = engineflats.SavegamesAnswer.GetRootAsSavegamesAnswer(byteBuffer);

            SavegameInfo[] savegames = new SavegameInfo[SA.SavegamesLength];

            for(int i = 0; i < SA.SavegamesLength; i++)
            {
                savegames[i].Filename = SA.Savegames(i);
                savegames[i].PlaytimeDays = SA.SavegamesPlaytime(i);
                savegames[i].SetSaveTimeFromTimestamp(SA.SavegamesSaveTime(i));
            }

            _menu.ShowExistingSavegames(savegames);
        }

        DynamicImageGenerator MainMenu.IControl.GetCharacterImageGenerator()
        {
            return _root.CharacterImageGenerator;
        }
    }
}
