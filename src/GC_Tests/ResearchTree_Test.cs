/*
 * Provides a GlobalResearchPanel control stub next to serialized asset, tree and theme references,
 * and its Start is empty. Of the three control members, only GetProjectModel returns, and it
 * always returns null; the other two throw NotImplementedException.
 */
using UnityEngine;
using GalroLio.GUI;
using GalroLio.Assets;
using GalroLio;

namespace GC_Tests {
    public class ResearchTree_Test : MonoBehaviour, GlobalResearchPanel.IControl {
        [SerializeField] private AssetCollection _assets;
        [SerializeField] private ResearchTree _tree;
        [SerializeField] private UITheme _theme;

        private GameDataManifest _testManifest;
        private GameDB _gameDB;
        private ResearchTreeModel _model;

        ushort GlobalResearchPanel.IControl.GetCurrentlyRunningProjectId() {
            throw new System.NotImplementedException();
        }

        /// <summary>
        /// Every id yields null, so no caller gets a project model from this stub.
        /// </summary>
        ResearchProjectModel GlobalResearchPanel.IControl.GetProjectModel(ushort id) {
            return null;
        }

        void GlobalResearchPanel.IControl.SelectProject(ushort id) {
            throw new System.NotImplementedException();
        }

        // Start is called before the first frame update
        void Start() {
        }
    }
}
