/*
 * A single conveyor tile prefab. It exposes its pivot for the belt spline and lets the owning belt
 * swap the base and belt material slots in its renderer. It also toggles its outline and lights
 * one of its lamps.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConveyorSegment : MonoBehaviour, IOutlineable
    {
        /// <summary>
        /// Slots in the renderer's material array that hold the base and the belt material.
        /// </summary>
        [SerializeField] private int _baseMaterialIndex;
        [SerializeField] private int _beltMaterialIndex;
        [SerializeField] private MeshRenderer _renderer;
        [SerializeField] private OutlinedObject _outline;
        [SerializeField] private Transform _pivot;

        [SerializeField] private GameObject[] _lamps;

        public Vector3 PivotPosition { get { return _pivot.position; } }

        #region Materals
        public void SetAllMaterialsTo(Material mat)
        {
            // Renderer.sharedMaterials returns a copy, so the edited array has to be assigned
            // back.
            var mats = _renderer.sharedMaterials;
            for(int i = 0; i < mats.Length; i++)
            {
                mats[i] = mat;
            }
            _renderer.sharedMaterials = mats;
        }

        public Material CreateNewBaseMaterialInstance()
        {
            // A copy is made so that colour and belt parameters set on it do not change the
            // prefab's shared material.
            return Instantiate(_renderer.sharedMaterials[_baseMaterialIndex]);
        }

        public Material CreateNewBeltMaterialInstance()
        {
            return Instantiate(_renderer.sharedMaterials[_beltMaterialIndex]);
        }
        #endregion

        #region IOutlineable
        public bool SetOutlineColor(Color col)
        {
            if(_outline != null) _outline.color = col;            
            return true;
        }

        public bool SetOutlineActive(bool active)
        {
            if(_outline != null) _outline.enabled = active;
            return true;
        }

        #endregion

        private void OnDisable()
        {
            // The outline is turned off whenever the segment is disabled, so a reused segment
            // starts without one.
            if (_outline != null) _outline.enabled = false;
        }

        #region Properties

        public Material BaseMaterial
        {
            set
            {
                // As in SetAllMaterialsTo, the copied array is edited and written back.
                var mats = _renderer.sharedMaterials;
                mats[_baseMaterialIndex] = value;
                _renderer.sharedMaterials = mats;
            }
        }

        public Material BeltMaterial
        {
            set
            {
                var mats = _renderer.sharedMaterials;
                mats[_beltMaterialIndex] = value;
                _renderer.sharedMaterials = mats;
            }
        }
        #endregion

        /// <summary>
        /// Only the lamp at lampIndex stays active. An index outside the array turns all lamps off.
        /// </summary>
        public void SetLamp(int lampIndex)
        {
            for(int i = 0; i < _lamps.Length; i++)
            {
                _lamps[i].SetActive(i == lampIndex);
            }
        }

        public Color OutlineColor 
        { 
            get
            {
                if (_outline != null)
                {
                    return _outline.color;
                }
                return Color.clear;
            }
        }
        public bool OutlineIsActive 
        { 
            get
            {
                return _outline != null && _outline.enabled;
            }
        }
    }
}
