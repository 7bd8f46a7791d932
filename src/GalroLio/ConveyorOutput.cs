/*
 * Lets a belt's end-piece object act as an outline target by passing outline calls to the
 * ConveyorRepresentation set in Initialize.
 */
using UnityEngine;

namespace GalroLio
{
    public class ConveyorOutput : MonoBehaviour, IOutlineable
    {
        private ConveyorRepresentation _conveyor;

        public void Initialize(ConveyorRepresentation conveyor)
        {
            _conveyor = conveyor;
        }

        #region IOutlineable
        bool IOutlineable.SetOutlineActive(bool active)
        {
            _conveyor.SetOutlineActive(active);
            // The setters report success unconditionally.
            return true;
        }

        bool IOutlineable.SetOutlineColor(Color col)
        {
            _conveyor.SetOutlineColor(col);  
            return true;
        }

        Color IOutlineable.OutlineColor 
        { 
            get
            {
                // Before Initialize there is no conveyor, and the getters report a clear, inactive
                // outline.
                if (_conveyor != null)
                {
                    return _conveyor.OutlineColor;
                }
                return Color.clear;
            }
        }
        bool IOutlineable.OutlineIsActive 
        { 
            get
            {
                return _conveyor != null && _conveyor.OutlineIsActive;
            }
        }
        #endregion
    }
}
