using System;
using System.Collections.Generic;
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.EventSystems;

namespace GalroLio.GUI
{
    /// <summary>
    /// The module grid of a blueprint: one GridShape per placed module, and the one held while a
    /// new module is placed or a placed one is moved. Every placement is asked of the server
    /// through the control; the grid changes only when the blueprint comes back updated.
    /// Positions come in the pixels of the grid image, whose lower left cell is (0, 0).
    /// </summary>
    [GUIElement(Type = ElementType.Misc)]
    public class GridDesigner : MonoBehaviour, SessionManager.ISessionLifetime, IInputReceiver
    {
        [SerializeField] private GridShape _shapePrefab;
        [SerializeField] private float _pixelsPerCell = 32f;
        [SerializeField] private Material _validMaterial;
        [SerializeField] private Material _invalidMaterial;

        /// <summary>
        /// Raised by Cancel(true), so the module selection can be reset.
        /// </summary>
        public event Action Canceled = () => { };
        public event Action<bool> GridValidityUpdated = _ => { };
        /// <summary>
        /// The ID of the module under the cursor; 0 for none.
        /// </summary>
        public event Action<ushort> HoveredOverModule = _ => { };
        /// <summary>
        /// True when a placed module is picked up, false when it is put down again.
        /// </summary>
        public event Action<bool> PickedUp = _ => { };
        /// <summary>
        /// True when a new module is taken to be placed, false when that ends.
        /// </summary>
        public event Action<bool> PlacingMode = _ => { };

        /// <summary>
        /// Only an interactable grid starts placements and picks up modules.
        /// </summary>
        public bool Interactable { get; set; }

        /// <summary>
        /// The ID of the held module; 0 when nothing is held.
        /// </summary>
        public ushort PickedModuleID
        {
            get { return _heldModule != null ? _heldModule.ID : (ushort)0; }
        }

        private BlueprintDesigner.IControl _control;
        private InputHandler _inputHandler;
        private SessionManager _session;

        private BlueprintModel _blueprint;
        private readonly List<GridShape> _shapes = new List<GridShape>();

        private GridShape _heldShape;
        private Module _heldModule;
        /// <summary>
        /// Index of the picked up placed module; -1 while a new module is placed or nothing is held.
        /// </summary>
        private int _pickedIndex = -1;
        private byte _rotation;
        private Coordinate2 _hoverCell;
        private bool _placementAllowed;
        /// <summary>
        /// Counts the placement checks, so only the answer to the latest one is used.
        /// </summary>
        private int _checkCount;
        private bool _pickedUpThisPress;
        private Coordinate2 _pickupCell;

        private bool IsHolding => _heldShape != null;

        public void Initialize(InputHandler inputHandler, BlueprintDesigner.IControl control)
        {
            _inputHandler = inputHandler;
            _control = control;
        }

        /// <summary>
        /// The designer lives as long as the session; its shapes are built from the session's
        /// assets.
        /// </summary>
        public void InitializeSessionLifetime(SessionManager session)
        {
            _session = session;
            session.RegisterAtSession(this);
        }

        public void OnSessionEnded()
        {
            Destroy(gameObject);
        }

        /// <summary>
        /// Rebuilds the shapes of the placed modules. A held new module stays held; a picked up
        /// one is put back, since the blueprint's module indices may have changed.
        /// </summary>
        public void SetBlueprint(BlueprintModel blueprint)
        {
            if (_pickedIndex >= 0 || (IsHolding && (_blueprint == null || _blueprint.ID != blueprint.ID)))
            {
                Cancel(false);
            }

            _blueprint = blueprint;
            RemoveShapes();
            for (int i = 0; i < blueprint.Modules.Length; i++)
            {
                var module = blueprint.Modules[i];
                var shape = CreateShape(module.Module);
                shape.CustomIndex = (byte)i;
                shape.SetRotation(module.Rotation);
                shape.transform.localPosition = new Vector3(module.Position.X, module.Position.Y, 0);
                shape.OutOfBounds = !FitsGrid(module.Module, module.Position, module.Rotation);
                _shapes.Add(shape);
            }

            GridValidityUpdated(IsGridValid());
        }

        public void StartPlacement(Module module)
        {
            if (!Interactable || _blueprint == null)
            {
                return;
            }

            Cancel(false);
            _heldModule = module;
            _rotation = 0;
            _heldShape = CreateShape(module);
            _heldShape.transform.localPosition = new Vector3(_hoverCell.X, _hoverCell.Y, 0);
            _heldShape.Pickup(true);
            _inputHandler.PushReceiver(this);
            PlacingMode(true);
            RequestPlacementCheck();
        }

        public void Rotate(bool clockwise)
        {
            if (!IsHolding)
            {
                return;
            }

            _heldShape.Rotate(clockwise);
            _rotation = _heldShape.Rotation;
            RequestPlacementCheck();
        }

        public void MouseMoved(Vector2 position)
        {
            var cell = new Coordinate2(Mathf.FloorToInt(position.x / _pixelsPerCell), Mathf.FloorToInt(position.y / _pixelsPerCell));
            if (cell == _hoverCell)
            {
                return;
            }

            _hoverCell = cell;
            int index = ModuleIndexAt(cell);
            HoveredOverModule(index >= 0 ? _blueprint.Modules[index].Module.ID : (ushort)0);

            if (IsHolding)
            {
                _heldShape.Move(cell);
                RequestPlacementCheck();
            }
        }

        public void MouseDown(PointerEventData.InputButton button)
        {
            if (button != PointerEventData.InputButton.Left || IsHolding || !Interactable || _blueprint == null)
            {
                return;
            }

            int index = ModuleIndexAt(_hoverCell);
            if (index < 0)
            {
                return;
            }

            _pickedIndex = index;
            _heldShape = _shapes[index];
            _heldModule = _blueprint.Modules[index].Module;
            _rotation = _blueprint.Modules[index].Rotation;
            _pickupCell = _hoverCell;
            _pickedUpThisPress = true;
            _heldShape.Pickup();
            _inputHandler.PushReceiver(this);
            PickedUp(true);
            RequestPlacementCheck();
        }

        /// <summary>
        /// The left button puts the held module down where the server allowed it; a module picked
        /// up by this same press stays held unless it was dragged to another cell. The right
        /// button cancels.
        /// </summary>
        public void MouseUp(PointerEventData.InputButton button)
        {
            if (button == PointerEventData.InputButton.Right)
            {
                Cancel(true);
                return;
            }

            if (button != PointerEventData.InputButton.Left || !IsHolding)
            {
                return;
            }

            if (_pickedUpThisPress)
            {
                _pickedUpThisPress = false;
                if (_hoverCell == _pickupCell)
                {
                    return;
                }
            }

            if (!_placementAllowed)
            {
                return;
            }

            var position = HeldPosition();
            if (_pickedIndex >= 0)
            {
                _control.MoveModuleInGrid(_blueprint.ID, (byte)_pickedIndex, position, _rotation);
                EndHolding(false);
            }
            else
            {
                _control.PlaceModuleInGrid(_blueprint.ID, _heldModule.ID, position, _rotation);
                EndHolding(true);
            }
        }

        /// <summary>
        /// Drops what is held: a new module is taken away, a picked up one goes back to its place.
        /// With notify, Canceled is raised.
        /// </summary>
        public void Cancel(bool notify)
        {
            if (IsHolding)
            {
                EndHolding(true);
            }

            if (notify)
            {
                Canceled();
            }
        }

        /// <summary>
        /// Removes the picked up module from the blueprint.
        /// </summary>
        public void DeleteCurrentPickup()
        {
            if (_pickedIndex >= 0)
            {
                _control.RemoveModule(_blueprint.ID, (byte)_pickedIndex);
                _heldShape.gameObject.SetActive(false);
                EndHolding(false);
            }
        }

        /// <summary>
        /// Empties the grid, as when the designer closes.
        /// </summary>
        public void ClearAllShapes(bool notify)
        {
            Cancel(notify);
            RemoveShapes();
            _blueprint = null;
        }

        private void EndHolding(bool putBack)
        {
            bool picked = _pickedIndex >= 0;
            if (picked)
            {
                if (putBack)
                {
                    var module = _blueprint.Modules[_pickedIndex];
                    _heldShape.SetRotation(module.Rotation);
                    _heldShape.transform.localPosition = new Vector3(module.Position.X, module.Position.Y, 0);
                }
                _heldShape.Drop();
            }
            else
            {
                Destroy(_heldShape.gameObject);
            }

            _heldShape = null;
            _heldModule = null;
            _pickedIndex = -1;
            _placementAllowed = false;
            _pickedUpThisPress = false;
            _inputHandler.PopReceiver(this);

            if (picked)
            {
                PickedUp(false);
            }
            else
            {
                PlacingMode(false);
            }
        }

        /// <summary>
        /// The held module is shown invalid until the server's answer for its current cell and
        /// rotation comes back.
        /// </summary>
        private void RequestPlacementCheck()
        {
            _placementAllowed = false;
            _heldShape.SetMaterial(_invalidMaterial);
            int check = ++_checkCount;
            Action<bool> answer = allowed =>
            {
                if (check != _checkCount || !IsHolding)
                {
                    return;
                }
                _placementAllowed = allowed;
                _heldShape.SetMaterial(allowed ? _validMaterial : _invalidMaterial);
            };

            if (_pickedIndex >= 0)
            {
                _control.RequestCanModuleBeMoved(answer, _blueprint.ID, (byte)_pickedIndex, HeldPosition(), _rotation);
            }
            else
            {
                _control.RequestCanModuleBePlaced(answer, _blueprint.ID, _heldModule.ID, HeldPosition(), _rotation);
            }
        }

        /// <summary>
        /// A picked up module stays where it was until the cursor moves to another cell.
        /// </summary>
        private Coordinate2 HeldPosition()
        {
            if (_pickedIndex >= 0 && _hoverCell == _pickupCell)
            {
                return _blueprint.Modules[_pickedIndex].Position;
            }
            return _hoverCell;
        }

        private GridShape CreateShape(Module module)
        {
            var shape = Instantiate(_shapePrefab, transform);
            shape.Initialize(_session.AssetCollection);
            shape.CustomID = module.ID;
            shape.SetShape(module.GridDimensions);
            shape.SetIcon(module.Icon);
            return shape;
        }

        private void RemoveShapes()
        {
            for (int i = 0; i < _shapes.Count; i++)
            {
                Destroy(_shapes[i].gameObject);
            }
            _shapes.Clear();
        }

        private int ModuleIndexAt(Coordinate2 cell)
        {
            if (_blueprint == null)
            {
                return -1;
            }

            for (int i = 0; i < _blueprint.Modules.Length; i++)
            {
                var module = _blueprint.Modules[i];
                foreach (var moduleCell in Cells(module.Module, module.Position, module.Rotation))
                {
                    if (moduleCell == cell)
                    {
                        return i;
                    }
                }
            }
            return -1;
        }

        /// <summary>
        /// A valid grid has every module on the product's fields, none on a field the case blocks
        /// and no two on the same field.
        /// </summary>
        private bool IsGridValid()
        {
            var used = new HashSet<Coordinate2>();
            for (int i = 0; i < _blueprint.Modules.Length; i++)
            {
                var module = _blueprint.Modules[i];
                if (!FitsGrid(module.Module, module.Position, module.Rotation))
                {
                    return false;
                }
                foreach (var cell in Cells(module.Module, module.Position, module.Rotation))
                {
                    if (!used.Add(cell))
                    {
                        return false;
                    }
                }
            }
            return true;
        }

        private bool FitsGrid(Module module, Coordinate2 position, byte rotation)
        {
            var fields = _blueprint.Type.GridFields;
            var blocked = _blueprint.CaseModule.BlockingFields;
            foreach (var cell in Cells(module, position, rotation))
            {
                if (Array.IndexOf(fields, cell) < 0 || (blocked != null && Array.IndexOf(blocked, cell) >= 0))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// The module's cells on the grid: each rotation step turns its shape a quarter turn
        /// counter-clockwise about the position, as GridShape turns it.
        /// </summary>
        private static IEnumerable<Coordinate2> Cells(Module module, Coordinate2 position, byte rotation)
        {
            for (int i = 0; i < module.GridDimensions.Length; i++)
            {
                var cell = module.GridDimensions[i];
                for (int r = 0; r < rotation; r++)
                {
                    cell = new Coordinate2(-cell.Y, cell.X);
                }
                yield return position + cell;
            }
        }

        bool IInputReceiver.HandleInputAction(InputAction action)
        {
            if (action == InputAction.Cancel)
            {
                Cancel(true);
                return true;
            }

            if (action == InputAction.Rotate)
            {
                Rotate(true);
                return true;
            }

            return false;
        }

        void IInputReceiver.HandleStateChange(InputStateData state)
        {
        }

        void IInputReceiver.OnFocusLost(InputStates states, FocusLostReason reason)
        {
        }

        void IInputReceiver.OnFocus(InputStates states, FocusReason reason)
        {
        }

        bool IInputReceiver.BlocksState(InputState state)
        {
            return false;
        }
    }
}
