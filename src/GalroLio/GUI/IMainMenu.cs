/*
 * Contract of the main menu. Initialize hands it its input handler, controller, asset sources,
 * image generator, modal dialog, profile editor and levels keyed by name. The other members
 * activate and deactivate it, react to a session starting or ending, and show saved games.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    public interface IMainMenu
    {
        IInputReceiver ShowMenuHandler { get; }

        void Initialize(
            InputHandler inputHandler,
            MainMenu.IControl controller,
            GameAssetDB assetDB,
            Assets.AssetCollection assets,
            DynamicImageGenerator characterImageGenerator,
            ModalDialogPanel modalDialog,
            ProfileEditor profileEditor,
            System.Collections.Generic.Dictionary<string, LevelData> levels
        );

        void ExitSession();
        void ShowGameSaved();
        void ShowExistingSavegames(SavegameInfo[] savegames);
        void InitializeInputBlockers(InputHandler inputHandler);

        void Activate();
        void Deactivate();

        void OnSessionTerminated();
        void OnSessionStarted();

        void SetToTop();
    }
}
