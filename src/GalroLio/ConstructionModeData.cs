/*
 * Holds the single current construction mode and its selection, shared by the construction
 * sub-modes. Every setter overwrites all the flags so at most one is true. It then raises Changed,
 * which the construction state and watcher use to pick the active mode.
 */
using System;
using UnityEngine;

namespace GalroLio
{
    public class ConstructionModeData
    {
        /// <summary>
        /// Buildable ID for placing or moving, workplace type ID in workplace mode, and 0 when
        /// picking, deconstructing or with no mode. The deconstruction mode also passes 0 for
        /// conveyors.
        /// </summary>
        public ushort SelectedBuildableID { get; private set; }

        /// <summary>
        /// Entity being moved or the conveyor being edited. It is 0 otherwise, including for a new
        /// conveyor.
        /// </summary>
        public uint SelectedEntity { get; private set; }
        public bool IsPlacingWorkplace { get; private set; }
        public bool IsPlacingBuildable { get; private set; }
        public bool IsPickingBuildbableForMovement { get; private set; }
        public bool IsMovingEntity { get; private set; }
        public bool IsPlacingConveyor { get; private set; }

        public bool IsDeconstructingBuildable { get; private set; }
        /// <summary>
        /// True only when all six mode flags are false, as after SetNoMode or before any setter has
        /// run.
        /// </summary>
        public bool IsNoMode
        {
            get
            {
                return !IsMovingEntity && !IsPlacingBuildable && !IsPlacingConveyor && !IsPlacingWorkplace &&
                       !IsPickingBuildbableForMovement && !IsDeconstructingBuildable;
            }
        }

        /// <summary>
        /// Raised after every setter, even when the values did not change.
        /// </summary>
        public event Action Changed;

        public void SetBuidableMode(ushort buildableID)
        {
            SelectedBuildableID = buildableID;
            SelectedEntity = 0;
            IsPlacingWorkplace = false;
            IsPlacingConveyor = false;
            IsMovingEntity = false;
            IsPlacingBuildable = true;
            IsDeconstructingBuildable = false;
            IsPickingBuildbableForMovement = false;
            Changed?.Invoke();
        }

        public void SetPickEntityForMove()
        {
            SelectedBuildableID = 0;
            SelectedEntity = 0;
            IsPlacingWorkplace = false;
            IsPlacingConveyor = false;
            IsPlacingBuildable = false;
            IsMovingEntity = false;
            IsDeconstructingBuildable = false;
            IsPickingBuildbableForMovement = true;
            Changed?.Invoke();
        }

        /// <summary>
        /// Keeps both the buildable ID and the entity ID so the moved entity can be placed again as
        /// that buildable.
        /// </summary>
        public void SetMoveEntityMode(ushort buildableObjectID, uint entity)
        {
            SelectedBuildableID = buildableObjectID;
            SelectedEntity = entity;
            IsPlacingWorkplace = false;
            IsPlacingConveyor = false;
            IsPlacingBuildable = false;
            IsMovingEntity = true;
            IsDeconstructingBuildable = false;
            IsPickingBuildbableForMovement = false;
            Changed?.Invoke();
        }

        /// <summary>
        /// entityID identifies an existing conveyor. The deconstruction mode passes the clicked
        /// belt's ID or a conveyor end's ConveyorID.
        /// </summary>
        public void SetConveyorMode(ushort buildableID, uint entityID)
        {
            SelectedBuildableID = buildableID;
            SelectedEntity = entityID;

            IsPlacingWorkplace = false;
            IsPlacingBuildable = false;
            IsMovingEntity = false;
            IsPlacingConveyor = true;
            IsDeconstructingBuildable = false;
            IsPickingBuildbableForMovement = false;
            Changed?.Invoke();
        }

        public void SetWorkplaceMode(ushort workplaceTypeID)
        {
            IsPlacingWorkplace = true;

            SelectedEntity = 0;
            IsPlacingBuildable = false;
            IsPlacingConveyor = false;
            IsMovingEntity = false;
            SelectedBuildableID = workplaceTypeID;
            IsDeconstructingBuildable = false;
            IsPickingBuildbableForMovement = false;
            Changed?.Invoke();
        }

        public void SetDecsonstructMode()
        {
            SelectedBuildableID = 0;
            SelectedEntity = 0;
            IsPlacingWorkplace = false;
            IsPlacingBuildable = false;
            IsPlacingConveyor = false;
            IsMovingEntity = false;
            IsDeconstructingBuildable = true;
            IsPickingBuildbableForMovement = false;
            Changed?.Invoke();
        }

        public void SetNoMode()
        {
            SelectedBuildableID = 0;
            SelectedEntity = 0;
            IsPlacingWorkplace = false;
            IsPlacingBuildable = false;
            IsPlacingConveyor = false;
            IsMovingEntity = false;
            IsDeconstructingBuildable = false;
            IsPickingBuildbableForMovement = false;
            Changed?.Invoke();
        }
    }

    
}
