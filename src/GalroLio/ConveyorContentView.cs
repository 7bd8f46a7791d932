/*
 * Shows the items riding on a conveyor by spawning one model per content entry and moving each
 * model along the belt over time. Intialize takes the ConveyorRepresentation on the same game
 * object and must run before the other methods. UpdateConveyorContents rebuilds the whole item
 * list from a ConveyorContentState. DoUpdate then places each model according to how far the belt
 * has moved since that item's recorded start distance. Clear recycles every model, and it also
 * runs when the component is destroyed.
 */
using System.Collections.Generic;
using engineflats;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio
{
    public class ConveyorContentView : MonoBehaviour
    {
        /// <summary>
        /// Pairs a spawned model with the belt distance at which its item was recorded.
        /// </summary>
        private struct ConveyorObject
        {
            public GameObject ObjectModel;
            public float DistanceAtStart;

            public void Recycle()
            {
                ObjectModel.Recycle();
            }
        }

        private ConveyorRepresentation _conveyor;

        private List<ConveyorObject> _objects;
        private SessionManager _session;

        public ConveyorContentView()
        {
        }

        public void Intialize(SessionManager session)
        {
            _conveyor = GetComponent<ConveyorRepresentation>();

            _objects = new List<ConveyorObject>();
            _session = session;
        }

        private void OnDestroy()
        {
            Clear();
        }

        public void DoUpdate(float currentTime)
        {
            float currentBeltDistStart = _conveyor.GetCurrentDistance(currentTime);
            for (var i = 0; i < _objects.Count; i++)
            {
                // Offset along the belt is the belt's current distance minus the item's start
                // distance, scaled by InverseLength. For example, belt at 12 and item at 8 with
                // InverseLength 0.25 gives (12 - 8) * 0.25 = 1.
                float currentDistance = (currentBeltDistStart - _objects[i].DistanceAtStart) *
                                        _conveyor.InverseLength;
                // The transform is copied into a local because a property cannot be passed by ref.
                Transform temp = _objects[i].ObjectModel.transform;
                _conveyor.SetObjectToConveyorPosition(ref temp, currentDistance);
            }
        }

        public void UpdateConveyorContents(ConveyorContentState contentState)
        {
            // Every content update recycles all existing models first and then spawns fresh ones,
            // so no model is carried over between updates.
            Clear();
            for (var i = 0; i < contentState.ContentsLength; i++)
            {
                ConveyorContentItem? item = contentState.Contents(i);
                // Any content type other than Material is looked up as a non-material item.
                var isMaterial = item.Value.ContentType == ConveyorContentType.Material;

                ItemRepresentationHelper.GetModelAndSprite(out GameObject model, out Sprite sprite, _session, isMaterial,
                    item.Value.Id);
                GameObject addedObject = model.Spawn();
                // Scale is reset to one, overriding whatever scale the spawned model had.
                addedObject.transform.localScale = Vector3.one;
                ItemRepresentationHelper.SetSpriteOfMaterialRepresentation(ref addedObject, sprite);
                _objects.Add(new ConveyorObject
                {
                    ObjectModel = addedObject,
                    DistanceAtStart = item.Value.BeltDistanceAtStart
                });
            }
        }

        public void Clear()
        {
            for (var i = 0; i < _objects.Count; i++)
            {
                // Recycles each model before the list is emptied, so no spawned object is left
                // untracked.
                _objects[i].Recycle();
            }

            _objects.Clear();
        }
    }
}
