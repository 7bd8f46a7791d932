/*
 * Instantiates the widget prefab under its own transform and initializes it with the given panel,
 * entity, session and callbacks; recolorCallback defaults to null.
 */
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    public class RenameRecolorWidgetSpawner : MonoBehaviour
    {
        [SerializeField]
        private RenameRecolorWidget _renameRecolorWidgetPrefab;

        public RenameRecolorWidget Initialize(GUIPanel panel, uint entityID, SessionManager session,  Action<string> renameCallback, Action<byte> recolorCallback = null)
        {
            RenameRecolorWidget widget = Instantiate(_renameRecolorWidgetPrefab, this.transform);
            widget.Initialize(panel, entityID, session, renameCallback, recolorCallback);
            return widget;
        }
    }
}
