using System;
using UnityEngine;
using UnityEngine.Events;

namespace GalroLio
{
    /// <summary>
    /// The visual representation of an ObjectLookState. Simply invokes and manages a Unity prefab which is the asset specified by the ObjectLookState.
    /// </summary>
    public class ObjectLookRepresentation : MonoBehaviour, IOutlineable
    {
        public string ObjectAssetID;
        private GalroLio.Assets.GameDB _gameDB;
        private GameObject _model;
        private OutlinedObject[] _outlines;
        
        private BuildEffect _buildEffect;
        private MeshRenderer _switchableMeshRenderer;

        private int _colorIndex = 0;
        public int ColorIndex
        {
            get { return _colorIndex; }
            // Copies the material array, edits each material that exposes _colorID, and assigns
            // the array back so the renderer picks up the change. Fails with a null reference if
            // the model has no SwitchableMaterialsProvider.
            set
            {
                _colorIndex = value;
                var materials = _switchableMeshRenderer.materials;
                foreach (var material in materials)
                {
                    if (!material.HasProperty("_colorID"))
                        continue;
                    material.SetInt("_colorID", _colorIndex);
                }
                _switchableMeshRenderer.materials = materials;
            }
        }
       
        /// <summary>
        /// Initialize the class with the given game database (i.e. the collection of available assets).
        /// </summary>
        public void Initialize(GalroLio.Assets.GameDB gameDB)
        {
            _gameDB = gameDB;
            _model = null;
        }

        /// <summary>
        /// Update the model asset and visibility based of the given state
        /// </summary>
        public void UpdateLookState(engineflats.ObjectLookState state)
        {
            var oldObjectAssetID = ObjectAssetID;
            ObjectAssetID = state.ModelAssetID;
            // instantiate model the first time, afterwards if the asset ID changes 
            if (_model == null || oldObjectAssetID != ObjectAssetID)
            {
                // delete old asset if applicable
                if (_model != null)
                    Destroy(_model);

                // create new asset
                var asset = _gameDB.Assets.Models.Find(ObjectAssetID);
                _model = Instantiate(asset, transform.position, Quaternion.identity, transform);
                // Zeroing local position and rotation keeps the model on the owner's pivot
                // whatever pose the prefab was saved with.
                _model.transform.localPosition = new Vector3(0f,0f,0f);
                _model.transform.localRotation = Quaternion.identity;

                _buildEffect = _model.GetComponentInChildren<BuildEffect>();
                if(_buildEffect != null)
                    _buildEffect.PlayEffect();
                
                // Left unchanged when the new model has no provider, so the renderer of a previous
                // model may still be referenced.
                var switchableMaterialsProvider = _model.GetComponentInChildren<SwitchableMaterialsProvider>();
                if(switchableMaterialsProvider != null)
                    _switchableMeshRenderer = switchableMaterialsProvider.SwitchableMeshRenderer;
                
                _outlines = _model.GetComponentsInChildren<OutlinedObject>();
                // Prefabs without authored outlines get one disabled outline per MeshRenderer,
                // skipping objects tagged NoOutline; outlines start off until a filter enables
                // them.
                if (_outlines == null || _outlines.Length == 0)
                {
                    var meshRenderers = _model.GetComponentsInChildren<MeshRenderer>();
                    var outlines = new System.Collections.Generic.List<OutlinedObject>(meshRenderers.Length);
                    for (int i = 0; i < meshRenderers.Length;++i)
                    {
                        if (meshRenderers[i].gameObject.CompareTag("NoOutline")) continue;
                        var outlinedObject = meshRenderers[i].gameObject.AddComponent<OutlinedObject>();
                        outlinedObject.enabled = false;
                        outlines.Add(outlinedObject);
                    }

                    _outlines = outlines.ToArray();
                }
                
                // Inventory States need to set up the specific colliders once the model has been set.
		        var invstaterep = GetComponent<InventoryStateRepresentation>();
		        if(invstaterep != null)
		            invstaterep.TryGetInventoryView();
		
		        var queueStateRep = GetComponent<GalroLio.InventoryQueueRepresentation>();
		        if(queueStateRep != null)
		            queueStateRep.TryGetInventoryView();
            }
            // update visibility
            if (_model != null)
                _model.SetActive(state.Visible);
        }

        #region IOutlineable
        bool IOutlineable.SetOutlineColor(Color col)
        {
            // Unity overrides equality so a destroyed component compares equal to null even while
            // the C# reference is alive.
            if (this == null)    //needs to be checked as this class is a component, and normal null checks do not work on these!
                return false;

            if (_outlines != null)
            {

                Array.ForEach(_outlines, outline =>
                {
                    outline.color = col;
                });
            }
            return true;
        }

        bool IOutlineable.SetOutlineActive(bool active)
        {
            if (this == null)    //needs to be checked as this class is a component, and normal null checks do not work on these!
                return false;
            if (_outlines == null)
                return true;
           foreach (var outlinedObject in _outlines)
           {
               outlinedObject.enabled = active;
           }
            return true;
        }
        
        Color IOutlineable.OutlineColor
        {
            get
            {
                // The first outline stands for all of them; with no outlines the colour is clear.
                if (_outlines != null && _outlines.Length > 0)
                    return _outlines[0].color;
                return Color.clear;
            }
        }
        
        bool IOutlineable.OutlineIsActive
        {
            get { return _outlines != null && _outlines.Length > 0 && _outlines[0].enabled; }
        }
        #endregion

        void OnDestroy()
        {
            // When esk3d material gets destroyed, their render textures are not removed.
            // This unity feature is annoying, we have to remove the rendertextures manually.
            if (_switchableMeshRenderer != null)
            {
                // Reading materials yields per-renderer instances, which are destroyed explicitly
                // here rather than left behind.
                var materials = _switchableMeshRenderer.materials;
                if (materials != null)
                {
                    for (int i = 0; i < materials.Length; i++)
                    {
                        Destroy(materials[i]);
                    }
                }
            }
        }
    }
}
