/*
 * Holds one inventory slot's permissions, restriction and content, decoded from the engine's flat
 * slot record. FromFlat turns the bit flags into booleans and reads the first restriction entry
 * unless the slot requires an entity. It then stores either a material ID and amount or an object
 * ID, depending on the content type. Content fields are zeroed before each decode, so no stale
 * content survives. Whether the slot is empty, and its amount, are derived from these fields, and
 * a held object takes precedence over material.
 */
using System;

namespace GalroLio 
{    
    public sealed class InventorySlotData
    {
        /// <summary>
        /// Bit values read from the flat record's RestrictionFlags; for example, a value of 3 means
        /// both CanTake and CanPut.
        /// </summary>
        [Flags]
        enum RestrictionFlags 
        {
            CanTake = 1,
            CanPut = 2,
            HasToBeMaterial = 4,
            HasToBeEntity = 8
        }
        
        public bool CanTake;
        public bool CanPut;

        public bool HasToBeEntity;
        public bool HasToBeMaterial;
        
        public ushort RequiredComponent;
        public ushort RequiredMaterialID;
        public ushort MaxAmount;
        
        public uint ObjectID;
        public ushort MaterialID;
        public ushort MaterialAmount;

        public InventorySlotData() {}

        public InventorySlotData(engineflats.InventorySlot slotFlat)
        {
            FromFlat(slotFlat);
        }

        /// <summary>
        /// An ObjectID of 0 means no object is held.
        /// </summary>
        public bool IsObject 
        {
            get { return ObjectID != 0; }
        }
                
        public bool IsMaterial 
        {
            get { return MaterialID > 0; }
        }
                
        public bool IsEmpty 
        {
            get 
            {
                return !IsObject && !IsMaterial;
            }
        }

        /// <summary>
        /// An object counts as 1 even if material fields are set, a material counts as its
        /// MaterialAmount, and an empty slot counts as 0. For example, MaterialID 5 with amount 20
        /// gives 20.
        /// </summary>
        public ushort Amount
        {
            get
            {
                if (IsObject)
                {
                    return 1;
                }
                else if (IsMaterial)
                {
                    return MaterialAmount;
                }
                return 0;
            }
        }
        
        public void FromFlat(engineflats.InventorySlot slotFlat)
        {

            RestrictionFlags restrictions = (RestrictionFlags)slotFlat.RestrictionFlags;
            CanTake = (restrictions & RestrictionFlags.CanTake) == RestrictionFlags.CanTake;
            CanPut = (restrictions & RestrictionFlags.CanPut) == RestrictionFlags.CanPut;

            HasToBeEntity = (restrictions & RestrictionFlags.HasToBeEntity) == RestrictionFlags.HasToBeEntity;
            HasToBeMaterial = (restrictions & RestrictionFlags.HasToBeMaterial) == RestrictionFlags.HasToBeMaterial;

            // All three values are zeroed first, so a record without restrictions clears any
            // values left from an earlier decode.
            RequiredComponent = RequiredMaterialID = MaxAmount = 0;
            // Only the first restriction entry is read; any further entries are ignored.
            if (!HasToBeEntity && slotFlat.RestrictionsLength > 0)
            {
                engineflats.InventorySlotRestriction restriction = slotFlat.Restrictions(0).Value;
                RequiredMaterialID = restriction.TypeID;
                MaxAmount = restriction.Amount;
            }

            MaterialID = MaterialAmount = 0;
            ObjectID = 0;
            // Content types other than Material and Entity leave the slot empty.
            if (slotFlat.ContentType == engineflats.InventorySlotContentType.Material) 
            {
                MaterialID = slotFlat.ContentMaterialID;
                MaterialAmount = slotFlat.ContentMaterialAmount;
            } else if (slotFlat.ContentType == engineflats.InventorySlotContentType.Entity) 
            {
                ObjectID = slotFlat.ContentEntity;
            }
        }

        #region Object Override
        public override string ToString()
        {
            return FieldWriter.Pretty("Slot", this);
        }
        #endregion

        /// <summary>
        /// Produces a separate instance, so later FromFlat calls on the source do not change the
        /// copy.
        /// </summary>
        public InventorySlotData Copy() 
        {
            InventorySlotData copy = new InventorySlotData();
            
            copy.CanTake = CanTake;
            copy.CanPut = CanPut;
            copy.MaxAmount = MaxAmount;
            copy.RequiredComponent = RequiredComponent;
            copy.RequiredMaterialID = RequiredMaterialID;
            copy.MaterialID = MaterialID;
            copy.MaterialAmount = MaterialAmount;
            copy.ObjectID = ObjectID;

            return copy;
        }

        /// <summary>
        /// Returns false whenever this slot holds no material, even if both slots are empty. Equal
        /// nonzero IDs imply that the other slot holds material too.
        /// </summary>
        public bool IsSameMaterial(InventorySlotData other)
        {
            return IsMaterial && MaterialID == other.MaterialID;
        }
        
        /// <summary>
        /// The object overload checks the type and then defers to the typed comparison of the same
        /// field set used by GetHashCode.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null) return false;
            if (!(obj is InventorySlotData)) return false;
            return Equals(obj as InventorySlotData);
        }

        public bool Equals(InventorySlotData data)
        {
            return 
                CanPut == data.CanPut &&
                CanTake == data.CanTake &&
                MaterialAmount == data.MaterialAmount &&
                MaterialID == data.MaterialID &&
                MaxAmount == data.MaxAmount &&
                ObjectID == data.ObjectID &&
                RequiredComponent == data.RequiredComponent &&
                RequiredMaterialID == data.RequiredMaterialID;
        } 

        /// <summary>
        /// XORs the hashes of exactly the fields compared by Equals, so equal instances always hash
        /// alike.
        /// </summary>
        public override int GetHashCode()
        {
            return 
                CanPut.GetHashCode() ^
                CanTake.GetHashCode() ^
                MaterialAmount.GetHashCode() ^
                MaterialID.GetHashCode() ^
                MaxAmount.GetHashCode() ^
                ObjectID.GetHashCode() ^
                RequiredComponent.GetHashCode() ^
                RequiredMaterialID.GetHashCode();
        }
    }
}
