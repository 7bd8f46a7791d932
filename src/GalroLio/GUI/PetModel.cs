using engineflats;
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// A Model of the Pet data
    /// </summary>
    [Serializable]
    public class PetModel : IIDOwner
    {
        /// <summary>
        /// The shown icon of the pet
        /// </summary>
        public readonly Sprite Portrait;

        /// <summary>
        /// The shown name of the pet
        /// </summary>
        public readonly string Name;

        /// <summary>
        /// The ID of the pet (the same as of the company who owns it)
        /// </summary>
        public readonly uint ID;

        /// <summary>
        /// Behaviour state as reported by the engine's pet state.
        /// </summary>
        public readonly PetBehaviourState BehaviourType;

        /// <summary>
        /// Immutable pet view. The ID is the entity id it was built from.
        /// </summary>
        public PetModel(uint id, string name, Sprite portrait, PetBehaviourState behaviourType)
        {
            ID = id;
            Name = name;
            Portrait = portrait;
            BehaviourType = behaviourType;
        }

        uint IIDOwner.GetID()
        {
            return ID;
        }
    }
}
