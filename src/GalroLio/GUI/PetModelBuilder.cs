/*
 * Builds a PetModel from two synchronized states of one entity, the pet state and the name state.
 * The portrait is rendered through the session's pet icon generator.
 */
using engineflats;
using FlatBuffers;
using UnityEngine;

namespace GalroLio.GUI
{
    public static class PetModelBuilder
    {
        public static PetModel CreatePetModel(uint id, SessionManager session)
        {
            FlatBuffers.ByteBuffer petData, nameData;

            // If either state is missing the builder returns null, so both must be present for a
            // model.
            if (!session.StateSync.TryGetStateOfObject(id, StateType.PetStateType, out petData) ||
                !session.StateSync.TryGetStateOfObject(id, StateType.Name, out nameData))
            {
                return null;
            }

            var petFlat = PetState.GetRootAsPetState(petData);
            var nameFlat = NameState.GetRootAsNameState(nameData);
            var portrait = GetPetPortrait(session, id, petFlat);
            return new PetModel(id, nameFlat.Name, portrait, petFlat.Behaviour);
        }
        
        private static Sprite GetPetPortrait(SessionManager session, uint id, PetState petFlat)
        {
            // The portrait request carries the game database, the asset collection and the pet's
            // asset name, which the generator turns into a Sprite.
            var image = new DynamicPetImage()
            {
                GameDB = session.GameDB,
                AssetCollection = session.AssetCollection,
                AssetName = petFlat.AssetName
            };

            Sprite portrait = session.PetIconGenerator.GetImage(image);

            return portrait;
        }
    }
}
