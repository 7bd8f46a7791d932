/*
 * Drives the character-creation preview model and its optional pet. Initialize stores the asset
 * sources, turns the PreviewLayer mask into a layer index and records the initial body, colors and
 * parts. The setters only store IDs; nothing on screen changes until UpdatePreview is called.
 * UpdatePreview rebuilds the pet under _petRoot and, for the character, packs the stored IDs into
 * a CharacterLookState flatbuffer that Representation reads. Each rebuilt hierarchy is then moved
 * onto the preview layer and its animators switched to unscaled time.
 */
using System.Collections.Generic;
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Holds the preview model during character creation
    /// </summary>
    public class CharacterCustomizerPreview : MonoBehaviour
    {
        [SerializeField]
        private Camera _camera;

        [SerializeField]
        private Transform _rotationRoot;
        public CharacterLookRepresentation Representation;

        [SerializeField]
        private Transform _petRoot;

        public LayerMask PreviewLayer;
        /// <summary>
        /// Narrowed to a byte when written into the look state, so only values up to 255 survive
        /// serialization.
        /// </summary>
        private ushort _characterBaseID = (ushort)1;
        private ushort[] _lookPartIDs;
        /// <summary>
        /// A value of 0 means no pet: UpdatePreview then clears the pet root and spawns nothing.
        /// </summary>
        private ushort _petID = (ushort)1;
        private ushort[] _colorStyleIDs;
        /// <summary>
        /// One builder is reused for every update and cleared before each rebuild.
        /// </summary>
        private FlatBufferBuilder _flatbuilder;

        /// <summary>
        /// A layer index for GameObject.layer, not a bit mask; -1 if the mask has no bits set.
        /// </summary>
        private int _previewLayer;

        private GalroLio.Assets.AssetCollection _assetCollection;
        private GameAssetDB _assetDB;

        /// <summary>
        /// Initializes the preview character
        /// </summary>
        /// <param name="initialModel">The model used initially</param>
        /// <param name="initialLookParts">The child assets used initially</param>
        /// <param name="initialColors">The colors used initially</param>
        public void Initialize(GameAssetDB assetDB, AssetCollection assetCollection, uint initialModel, ushort[] initialLookParts, ushort[] initialColors)
        {
            _assetDB = assetDB;
            _assetCollection = assetCollection;

            _lookPartIDs = new ushort[0];
            _flatbuilder = new FlatBufferBuilder(16);

            Representation.Initialize(0, assetDB);

            // Counts right shifts until the mask is zero, which gives the index of its highest set
            // bit. For example, a mask value of 256 (bit 8) takes nine shifts, so the index goes
            // from -1 to 8.
            _previewLayer = -1;
            int layer = PreviewLayer.value;
            while (layer > 0)
            {
                layer >>= 1;
                _previewLayer++;
            }
            // These calls only store IDs; the caller must still call UpdatePreview to build the
            // model.
            SetBody(initialModel);
            SetColors(initialColors);
            SetParts(initialLookParts);
        }

        public void SetBody(uint id)
        {
            _characterBaseID = (ushort)id;
        }

        public void SetPet(uint id)
        {
            _petID = (ushort)id;
        }

        public void SetParts(ushort[] ids)
        {
            _lookPartIDs = ids;
        }

        public void SetColors(ushort[] ids)
        {
            _colorStyleIDs = ids;
        }

        public void SetRotation(float angle)
        {
            // Adds the angle to the current yaw rather than setting it, so a yaw of 30 followed by
            // SetRotation(10) gives 40.
            float oldAngle = _rotationRoot.transform.localEulerAngles.y;
            _rotationRoot.transform.localRotation = Quaternion.Euler(0f, oldAngle + angle, 0f);
        }

        public void UpdatePreview(bool updateCharacter, bool updatePet)
        {
            if (updatePet)
            {
                // Clears every existing pet before a new one is spawned.
                foreach (Transform child in _petRoot)
                {
                    Destroy(child.gameObject);
                }
                if (_petID > 0)
                {
                    // The pet ID is resolved to pet data, and that data's AssetID to a prefab.
                    GameObject prefab = _assetCollection.Models.Find(_assetDB.PetData.GetPetWithID(_petID).AssetID);
                    GameObject petObject = Instantiate(prefab, _petRoot, false);
                    petObject.transform.localPosition = Vector3.zero;

                    MoveToPreviewLayer(_petRoot.transform);
                    SetUnscaledAnimationMode(_petRoot.transform);
                    var lookAtCamera = petObject.GetComponentInChildren<LookAtCamera>();
                    if (lookAtCamera != null)
                    {
                        lookAtCamera.SetCamera(_camera);
                    }

                    // With a pet shown, the character is moved 0.25 along local x; without one it
                    // goes back to the origin.
                    Representation.gameObject.transform.localPosition = new Vector3(0.25f, 0, 0);
                }
                else
                {
                    Representation.gameObject.transform.localPosition = Vector3.zero;
                }
            }

            if (updateCharacter)
            {
                _flatbuilder.Clear();
                CharacterLookState.StartCharacterLookPartsVector(_flatbuilder, _lookPartIDs.Length);
                VectorOffset childrenoffset = CharacterLookState.CreateCharacterLookPartsVector(_flatbuilder, _lookPartIDs);
                // The colors array must have at least three entries. Each ID is cast to a byte, so
                // values above 255 wrap.
                Offset<CharacterLookState> lookState = CharacterLookState.CreateCharacterLookState(_flatbuilder, (byte)_characterBaseID, childrenoffset, (byte)_colorStyleIDs[0], (byte)_colorStyleIDs[1], (byte)_colorStyleIDs[2], true);

                _flatbuilder.Finish(lookState.Value);

                // The look state reads from the builder's buffer, which is overwritten on the next
                // update.
                Representation.UpdateLookState(engineflats.CharacterLookState.GetRootAsCharacterLookState(_flatbuilder.DataBuffer));

                MoveToPreviewLayer(Representation.transform);
                SetUnscaledAnimationMode(Representation.transform);
            }
        }

        /// <summary>
        /// Unscaled time keeps preview animations running even when Time.timeScale is 0.
        /// </summary>
        private void SetUnscaledAnimationMode(Transform pRoot)
        {
            Animator[] animators = pRoot.GetComponentsInChildren<Animator>();
            foreach (var animator in animators)
            {
                animator.updateMode = AnimatorUpdateMode.UnscaledTime;
            }
        }

        /// <summary>
        /// Walks the hierarchy depth-first with an explicit stack, root included, so every
        /// descendant ends up on the preview layer.
        /// </summary>
        private void MoveToPreviewLayer(Transform pRoot)
        {
            Stack<Transform> toProcess = new Stack<Transform>();
            toProcess.Push(pRoot);
            while (toProcess.Count != 0)
            {
                Transform current = toProcess.Pop();
                current.gameObject.layer = _previewLayer;

                foreach (Transform child in current)
                {
                    toProcess.Push(child);
                }
            }
        }
    }
}
