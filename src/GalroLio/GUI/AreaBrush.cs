/*
 * Lets the player drag out a rectangle of tiles on the ground and, if the placement check passes,
 * create a workplace of the chosen type there. Initialize stores the controller, Activate and
 * Deactivate show the brush and hook or unhook the mouse handlers, and DoUpdate, which must be
 * called every frame from outside, moves the sprite to follow the cursor. A left press starts
 * drawing from the pressed tile. Each change of the rectangle sends a placement query whose reply
 * recolors the sprite. A left release creates the workplace only if the latest reply said it fits.
 */
using DarkTonic.MasterAudio;
using GalroLio;
using UnityEngine;
using engineflats;
using Vector2 = UnityEngine.Vector2;

namespace GalroLio.GUI
{
    /// <summary>
    /// Brush for an area tool that allows to designate new workspaces
    /// </summary>
    [GUIElement(Type = GalroLio.GUI.ElementType.Misc)]
    public class AreaBrush : MonoBehaviour
    {
        /// <summary>
        /// Callbacks supplied by the owner: workplace creation, the placement query that returns
        /// the ID of the request it sent, and the mouse input the brush listens to.
        /// </summary>
        public interface IControl
        {
            void CreateWorkspace(Coordinate2 position, Coordinate2 dimensions, WorkplaceType workplaceType);
            ushort CanPlaceWorkplaceRequest(ResponseReceiver.Receiver receiver, Coordinate2 position, Coordinate2 dimensions);

            MouseInput MouseInput { get; }
        }

        [SerializeField]
        private SpriteRenderer _areaSprite = null;

        private Coordinate2 _start;

        private IControl _control = null;

        private short _xPos = 0;
        private short _yPos = 0;
        private ushort _width;
        private ushort _height;

        private bool _currentlyDrawing = false;

        /// <summary>
        /// ID of the newest placement query; replies carrying any other ID are stale and dropped.
        /// </summary>
        private ushort _lastRequestID = 0;

        private WorkplaceType _workplaceType;

        private readonly Color _validColor = new Color(1f, 1f, 1f, 0.66f);
        private readonly Color _invalidColor = new Color(1f, 0.3f, 0.15f, 0.8f);

        private bool _isValidPosition = false;
        /// <summary>
        /// Setting this also recolors the sprite, so the color always matches the last known
        /// validity.
        /// </summary>
        private bool IsValidPosition 
        {
            get
            {
                return _isValidPosition;
            }
            set
            {
                _isValidPosition = value;
                SetValidColor(value);
            }
        }

        public void Initialize(IControl control)
        {
            _control = control;
            gameObject.SetActive(false);
        }

        public void SetWorkplaceType(ushort workplaceTypeID)
        {
            // Only the low byte survives the cast, so an ID of 258 becomes type 2.
            _workplaceType = (WorkplaceType)(byte)workplaceTypeID;
        }

        public void Activate()
        {
            gameObject.SetActive(true);

            // Reset so a drag left over from an earlier activation can't carry on, and start in
            // the valid color for the single-tile hover preview.
            _currentlyDrawing = false;
            IsValidPosition = true;

            _height = _width = 1;

            _control.MouseInput.Events.MouseDown += HandleMouseDown;
            _control.MouseInput.Events.MouseUp += HandleMouseUp;
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);

            _control.MouseInput.Events.MouseDown -= HandleMouseDown;
            _control.MouseInput.Events.MouseUp -= HandleMouseUp;
        }

        private void SetValidColor(bool valid)
        {
            _areaSprite.color = valid ? _validColor : _invalidColor;
        }

        private void HandleMouseUp(MouseState state)
        {
            if (state.Buttons.Left.JustUp)
            {
                EndBrush();
            }
        }

        private void HandleMouseDown(MouseState state)
        {
            // Presses over the UI are ignored so clicking a button doesn't start a rectangle;
            // releases are not filtered, so letting go over the UI still ends the drag.
            if (!state.Buttons.Left.JustDown || state.Hover.IsOverUI)
            {
                return;
            }

            StartBrush(state.Position.Tile);
        }

        public void DoUpdate()
        {
            // While drawing, the rectangle spans from the pressed tile to the tile under the
            // cursor; otherwise a 1×1 preview follows the cursor and hides while over the UI.
            Coordinate2 end = _control.MouseInput.Position.Current.Tile;

            if (_currentlyDrawing)
            {
                _areaSprite.gameObject.SetActive(true);

                SetPosAndDimensionsFromStartEnd(_start, end);
            }
            else
            {
                _areaSprite.gameObject.SetActive(!_control.MouseInput.Hover.Current.IsOverUI);

                SetPosAndDimensions(end, new Coordinate2(1, 1));
            }
        }

        public void SetPosAndDimensions(Coordinate2 pos, Coordinate2 size)
        {
            // Tile Y maps onto world Z, keeping the brush on the ground plane at height 0.
            transform.position = new Vector3(pos.X, 0, pos.Y);
            _areaSprite.size = new Vector2(Mathf.Max(size.X, 1), Mathf.Max(size.Y, 1));

            ushort previousHeight = _height;
            ushort previousWidth = _width;
            short previousX = _xPos;
            short previousY = _yPos;

            _xPos = (short)pos.X;
            _yPos = (short)pos.Y;
            _width = (ushort)Mathf.Max(size.X, 1);
            _height = (ushort)Mathf.Max(size.Y, 1);

            //if position or dimension changed since last update while currently placing workspaces => ask server if we can place it like this
            if (_currentlyDrawing && 
               (previousWidth != _width ||
                previousHeight != _height ||
                previousX != _xPos ||
                previousY != _yPos))
            {
                // The check above keeps the brush from resending queries while the rectangle stays
                // the same; each query overwrites _lastRequestID so only its reply counts.
                _lastRequestID = _control.CanPlaceWorkplaceRequest(HandleAnswer, pos, size);
                MasterAudio.PlaySoundAndForget("UI_Mouse_Over");
            }
        }

        /// <summary>
        /// Reply to the placement query; the byte at offset is nonzero when the rectangle can be
        /// placed.
        /// </summary>
        private void HandleAnswer(ushort requestID, byte[] content, int offset)
        {
            if (_lastRequestID != requestID || !_currentlyDrawing)
            {
                return;
            }

            bool placeable =(content[offset + 0] != 0);

            IsValidPosition = placeable;
        }

        private void StartBrush(Coordinate2 tile)
        {
            MasterAudio.PlaySoundAndForget("UI_Item_Select");
            _areaSprite.gameObject.SetActive(true);
            _start = tile;
            // Invalid until a reply arrives, so releasing before the answer comes places nothing.
            IsValidPosition = false;

            // Set to 2×2 while not yet drawing, so no query goes out here; on the next DoUpdate
            // the rectangle from start to cursor differs (1×1 if the mouse didn't move) and that
            // change sends the first query.
            SetPosAndDimensions(_start, new Coordinate2(2, 2));
            _currentlyDrawing = true;
        }

        private void EndBrush()
        {
            if (_currentlyDrawing)
            {
                if (IsValidPosition)
                {
                    PlaceWorkplace();
                    MasterAudio.PlaySoundAndForget("UI_Action_Confirm");
                }

                _currentlyDrawing = false;
                // Back to the valid color for the hover preview after the drag ends, whether or
                // not anything was placed.
                IsValidPosition = true;
            }
        }

        private void SetPosAndDimensionsFromStartEnd(Coordinate2 start, Coordinate2 end)
        {
            // Normalizes a drag in any direction to its min corner and inclusive size: start (5,3)
            // and end (2,7) give position (2,3) and size (4,5).
            int endX = Mathf.Max(start.X, end.X);
            int endY = Mathf.Max(start.Y, end.Y);

            int startX = Mathf.Min(start.X, end.X);
            int startY = Mathf.Min(start.Y, end.Y);

            Coordinate2 newPos = new Coordinate2(startX, startY);
            Coordinate2 newSize = new Coordinate2(1 + endX - startX, 1 + endY - startY);
            SetPosAndDimensions(newPos, newSize);
        }

        private void PlaceWorkplace()
        {
            // Uses the stored rectangle, the one last sent in a query, not a fresh cursor reading.
            _control.CreateWorkspace(new Coordinate2(_xPos, _yPos), new Coordinate2(_width, _height), _workplaceType);
        }


    }
}
