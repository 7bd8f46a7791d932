using System;
using DarkTonic.MasterAudio;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// The visual representation of an PetState. Simply invokes and manages a Unity prefab which is the asset specified by the PetState.
    /// </summary>
    public class PetStateRepresentation : InteractableComponent, IOutlineable
    {
        private GalroLio.Assets.GameDB _gameDB;
        private GameObject _model;
        private OutlinedObject[] _outlines;
        private SimpleAnimationGroupsPlayer _animationGroupsPlayer;
        private string _currentAsset;
        private engineflats.PetBehaviourState _currentBehaviour;
        /// <summary>
        /// A sentinel that no real velocity is expected to match, so the first velocity update
        /// always picks an animation.
        /// </summary>
        private float _lastXMovement = -999f;
        private float _lastYMovement = -999f;

        public uint EntityID { get; private set; }
        public engineflats.PetBehaviourState BehaviourState => _currentBehaviour;
        public string CurrentAsset => _currentAsset; 
        /// <summary>
        /// Initialize the class with the given game database (i.e. the collection of available assets).
        /// </summary>
        public void Initialize(uint entityID,GalroLio.Assets.GameDB gameDB)
        {
            EntityID = entityID;
            _gameDB = gameDB;
            _model = null;
        }
        /// <summary>
        /// Return the priority of this interactable
        /// </summary>
        public override InteractionPriority GetPriority()
        {
            return InteractionPriority.Characters;
        }

        /// <summary>
        /// Return the type of this interactable
        /// </summary>
        public override InteractableType GetInteractableType()
        {
            return InteractableType.Character;
        }

        /// <summary>
        /// Update the display and visibility based of the given state
        /// </summary>
        public void UpdatePetState(engineflats.PetState state)
        {
            // instantiate model the first time, afterwards if the asset ID changes 
            if (state.AssetName != _currentAsset)
            {
                // delete old asset ...
                if (_model != null)
                    Destroy(_model);

                // ...and create new asset
                var asset = _gameDB.Assets.Models.Find(state.AssetName);
                _model = Instantiate(asset, transform.position, Quaternion.identity, transform);
                // Null if the model has no animation player; UpdateVelocityState then does
                // nothing.
                _animationGroupsPlayer = _model.GetComponentInChildren<SimpleAnimationGroupsPlayer>();
                _model.transform.localPosition = new Vector3(0f, 0f, 0f);
                _model.transform.localRotation = Quaternion.identity;

                _outlines = _model.GetComponentsInChildren<OutlinedObject>();
                if (_outlines == null || _outlines.Length == 0) //create outlines
                {
                    // Pets outline skinned meshes, not static mesh renderers, skipping objects
                    // tagged NoOutline; the outlines start disabled.
                    var skinnedMeshRenderers = _model.GetComponentsInChildren<SkinnedMeshRenderer>();
                    var outlines = new System.Collections.Generic.List<OutlinedObject>(skinnedMeshRenderers.Length);
                    for (int i = 0; i < skinnedMeshRenderers.Length;++i)
                    {
                        if (skinnedMeshRenderers[i].gameObject.CompareTag("NoOutline")) continue;
                        var outlinedObject = skinnedMeshRenderers[i].gameObject.AddComponent<OutlinedObject>();
                        outlinedObject.enabled = false;
                        outlines.Add(outlinedObject);
                    }

                    _outlines = outlines.ToArray();
                }
            }
            
            _currentAsset = state.AssetName;
            _currentBehaviour = state.Behaviour;

            // update visibility
            if (_model != null)
                _model.SetActive(state.Visible);
        }

        public void UpdateVelocityState(float x, float y)
        {
            if (_animationGroupsPlayer == null)
                return;
            // Repeated identical velocities are skipped so the animation group is not restarted
            // every update.
            if (x == _lastXMovement && y == _lastYMovement)
                return;
            if (Mathf.Abs(x) > 0 || Mathf.Abs(y) > 0)
            {
                //move and face into movement direction
                transform.LookAt(transform.position + new Vector3(x,0,y));
                _animationGroupsPlayer.PlayGroup("moving", true);
            }
            else
            {
                _animationGroupsPlayer.PlayGroup("idle", true);
            }
            
            _lastXMovement = x;
            _lastYMovement = y;
        }
        
        #region IOutlineable
        bool IOutlineable.SetOutlineColor(Color col)
        {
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
    }
}
