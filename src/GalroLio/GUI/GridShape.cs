/*
 * Builds a multi-cell grid piece from pooled tile models and animates its rotation, lift and
 * movement with DOTween. Initialize must run first: it resolves every tile prefab from the asset
 * collection and spawns the icon sprite, which SetRotation, Rotate, SetIcon and Clear then use.
 * SetShape turns the cell list into an eight-bit neighbour mask per cell and counts its set bits.
 * It then hands each cell to the handler for that count. Each handler matches orthogonal and
 * diagonal patterns to pick a prefab and a quarter-turn, and falls back to the handler for one
 * fewer neighbour when nothing matches.
 */
using DG.Tweening;
using GalroLio.Assets;
using GalroLio.Utilities;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    public class GridShape : MonoBehaviour
    {
        #region Serialized Variables
        #endregion

        /// <summary>
        /// Snaps the current local position to the nearest cell, so a piece in the middle of a
        /// tween reports whichever cell it is closest to; a local x of 2.6 gives X = 3.
        /// Mathf.RoundToInt rounds halves to even, so 2.5 gives 2 and 3.5 gives 4.
        /// </summary>
        public Coordinate2 GridPos
        {
            get
            {
                Coordinate2 nearest = new Coordinate2();
                nearest.X = Mathf.RoundToInt(transform.localPosition.x);
                nearest.Y = Mathf.RoundToInt(transform.localPosition.y);
                return nearest;
            }
        }

        /// <summary>
        /// Index into _rotations, from 0 to 3, not an angle in degrees.
        /// </summary>
        public byte Rotation => _currentRotation;
        public ushort CustomID;

        public byte CustomIndex;

        public bool OutOfBounds;

        /// <summary>
        /// Quarter-turn angles about Z, indexed by the rotation byte; index 1 is 90 degrees.
        /// </summary>
        static readonly float[] _rotations = { 0, 90f, 180f, 270f };
        private byte _currentRotation;  
        /// <summary>
        /// Tween lengths in seconds; the pickup length also serves Drop, so lifting and landing
        /// take the same time.
        /// </summary>
        private const float ROTATION_DURATION = 0.1f;
        private const float PICKUP_DURATION = 0.15f;
        private const float MOVE_DURATION = 0.1f;

        /// <summary>
        /// One bit per surrounding cell, so a cell's whole neighbourhood fits in a byte and
        /// GetNeighbourCount can count it bit by bit. As CalculateNeighbors assigns them, Top is +Y
        /// and Right is +X in shape coordinates.
        /// </summary>
        [Flags]
        private enum Neighbour : byte
        {
            None = 0,
            TopLeft = 0b00000001,
            Top = 0b00000010,
            TopRight = 0b00000100,
            Left = 0b00001000,
            Right = 0b00010000,
            BotLeft = 0b00100000,
            Bot = 0b01000000,
            BotRight = 0b10000000
        }

        /// <summary>
        /// Cells of the current piece in local grid units, stored by SetShape and read while the
        /// tiles are being built.
        /// </summary>
        private Coordinate2[] _shape;

        private AssetCollection _assets;

        private GameObject _tile_Fill;
        private GameObject _tile_Edge;
        private GameObject _tile_Corner;
        private GameObject _tile_Bend;
        private GameObject _tile_Cross;      
        private GameObject _tile_Line;
        private GameObject _tile_End;
        private GameObject _tile_Tee;
        private GameObject _tile_Single;
        private GameObject _tile_Junction;
        private GameObject _tile_FillCross;
        private GameObject _tile_FillBend;
        private GameObject _tile_EdgebendTop;
        private GameObject _tile_EdgebendBot;
        private GameObject _tile_FillTee;
        /// <summary>
        /// Icon child spawned by Initialize; it is given the opposite angle to the piece so that it
        /// stays upright while the piece turns.
        /// </summary>
        private SpriteRenderer _sprite;

        /// <summary>
        /// Spawned tile instances, one per entry of _shape and in the same order, so index i in
        /// both lists refers to the same cell.
        /// </summary>
        private List<GameObject> _tiles = new List<GameObject>();

        /// <summary>
        /// Must be called before SetShape, SetRotation, SetIcon, Rotate or Clear, since those read
        /// the prefabs and the _sprite resolved here. After Clear has recycled the sprite, calling
        /// this again spawns a fresh one.
        /// </summary>
        public void Initialize(AssetCollection assets)
        {
            _assets = assets;
            _tile_Fill = _assets.Models.Find("gridshapes/fill");
            _tile_Edge = assets.Models.Find("gridshapes/edge");
            _tile_Corner = assets.Models.Find("gridshapes/corner");
            _tile_Bend = assets.Models.Find("gridshapes/bend");
            _tile_Cross = assets.Models.Find("gridshapes/cross");
            _tile_Line = assets.Models.Find("gridshapes/line");
            _tile_End = assets.Models.Find("gridshapes/end");
            _tile_Tee = assets.Models.Find("gridshapes/tee");
            _tile_Single = assets.Models.Find("gridshapes/single");
            _tile_Junction = assets.Models.Find("gridshapes/junction");
            _tile_FillCross = assets.Models.Find("gridshapes/fillcross");
            _tile_FillBend = assets.Models.Find("gridshapes/fillbend");
            _tile_EdgebendTop = assets.Models.Find("gridshapes/edgebend_top");
            _tile_EdgebendBot = assets.Models.Find("gridshapes/edgebend_bot");
            _tile_FillTee = assets.Models.Find("gridshapes/filltee");

            var spriteObj = assets.Models.Find("gridshapes/gridSprite");
            // Places the icon 0.55 units along -Z from the piece origin, the same direction in
            // which Pickup lifts the piece.
            var spriteObjInstance = spriteObj.Spawn(transform, Vector3.back * 0.55f, Quaternion.identity);
            _sprite = spriteObjInstance.GetComponent<SpriteRenderer>();

        }

        /// <summary>
        /// Replaces the tiles rather than adding to them: the old ones are recycled before the new
        /// mask is computed. An empty array leaves the piece with no tiles at all.
        /// </summary>
        public void SetShape(Coordinate2[] newShape)
        {
            ClearTiles();
            _shape = newShape;
            var neighbors = CalculateNeighbors();
            GenerateShapeModels(neighbors);
        }

        /// <summary>
        /// Applies the rotation at once with no tween, for placing a piece without animation. The
        /// sprite gets the opposite angle so the icon keeps facing up. The rotation must be 0 to 3,
        /// or the array index throws.
        /// </summary>
        public void SetRotation(byte rotation)
        {
            _currentRotation = rotation;
            transform.rotation = Quaternion.Euler(0, 0, _rotations[_currentRotation]);
            _sprite.transform.localRotation = Quaternion.Euler(0, 0, -_rotations[_currentRotation]);
        }

        public void SetIcon(Sprite icon)
        {
            _sprite.sprite = icon;
        }

        /// <summary>
        /// Assigning sharedMaterial makes the tiles use the given material asset itself, with no
        /// per-renderer copy. Every tile must carry a MeshRenderer for this to work.
        /// </summary>
        public void SetMaterial(Material material)
        {
            for (int i = 0; i < _tiles.Count; i++)
            {
                var renderer = _tiles[i].GetComponent<MeshRenderer>();
                renderer.sharedMaterial = material;
            }
        }

        /// <summary>
        /// Clockwise steps the index down and counterclockwise steps it up, both wrapping within
        /// the four entries. For example, index 0 turned clockwise becomes 3 (270 degrees), and
        /// index 3 turned counterclockwise becomes 0.
        /// </summary>
        public void Rotate(bool clockwise)
        {
            byte nextRotation = _currentRotation;
            if (clockwise)
            {
                if (nextRotation == 0)
                {
                    nextRotation = (byte)(_rotations.Length - 1);
                }
                else
                {
                    nextRotation = (byte)(_currentRotation - 1);
                }
            }
            else
            {
                nextRotation = (byte)(_currentRotation + 1);
                if (nextRotation >= _rotations.Length)
                {
                    nextRotation = 0;
                }
            }
            Rotate(nextRotation);
        }

        public void Rotate(byte targetRotation)
        {
            // Completing any running tween on the piece first means that a quick second turn
            // starts from the finished angle of the first turn, not from partway through it.
            transform.DOKill(true);
            transform.DOLocalRotate(new Vector3(0, 0, _rotations[targetRotation]), ROTATION_DURATION);
            // The sprite turns the opposite way over the same duration, so the icon stays upright
            // throughout the turn.
            _sprite.transform.DOLocalRotate(new Vector3(0, 0, -_rotations[targetRotation]), ROTATION_DURATION);
            // The index is stored immediately, so Rotation already reports the target while the
            // 0.1-second tween is still running.
            _currentRotation = targetRotation;
        }

        /// <summary>
        /// Lifts the piece to local z -1, which is the height Move keeps while the piece is
        /// carried.
        /// </summary>
        public void Pickup(bool immediate = false)
        {
            // Completing earlier tweens first means a drop still in progress snaps to z 0 before
            // the lift begins.
            transform.DOKill(true);
            if (immediate)
            {
                transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);
            }
            else
            {
                transform.DOLocalMoveZ(-1, PICKUP_DURATION).SetEase(Ease.InOutBack);
            }
        }

        /// <summary>
        /// Lowers the piece back to local z 0 with an overshooting ease. Any running lift or move
        /// is completed first, so x and y land exactly on the move's target.
        /// </summary>
        public void Drop()
        {
            transform.DOKill(true);
            transform.DOLocalMoveZ(0, PICKUP_DURATION).SetEase(Ease.OutBack);
        }

        public void Move(Coordinate2 targetCoordinate, bool immediate = false)
        {
            // Keeps z at -1, so the piece stays lifted while it slides, and Drop lowers it
            // afterwards. Once the tween ends, GridPos rounds to targetCoordinate.
            transform.DOLocalMove(new Vector3(targetCoordinate.X, targetCoordinate.Y, -1), MOVE_DURATION);
        }

        /// <summary>
        /// Returns every tile to the pool and empties the list, so that _tiles again matches a
        /// piece with no tiles built.
        /// </summary>
        public void ClearTiles()
        {
            for (int i = 0; i < _tiles.Count; i++)
            {
                _tiles[i].Recycle();
            }
            _tiles.Clear();
        }

        /// <summary>
        /// Also recycles the icon. _sprite still refers to that recycled object, so Initialize
        /// should run again before any method that uses the sprite is called.
        /// </summary>
        public void Clear()
        {
            ClearTiles();
            _sprite.gameObject.Recycle();
        }

        /// <summary>
        /// Compares every cell with every other cell, so the cost grows with the square of the cell
        /// count. A duplicate of the cell being checked matches no branch and adds no bit. Example
        /// for cells (0,0), (0,1), (1,0): for (0,0), the cell (0,1) sets Top and (1,0) sets Right,
        /// giving Top|Right.
        /// </summary>
        private Neighbour[] CalculateNeighbors()
        {
            Neighbour[] dataArray = new Neighbour[_shape.Length];
            for (int i = 0; i < _shape.Length; i++)
            {
                Neighbour data = Neighbour.None;
                Coordinate2 checkLocation = _shape[i];
                for (int j = 0; j < _shape.Length; j++)
                {
                    if (i == j) continue;
                    Coordinate2 otherSpot = _shape[j];
                    // Here the other cell lies one column to the left; its Y then chooses Left,
                    // BotLeft (one row lower) or TopLeft (one row higher).
                    if (otherSpot.X + 1 == checkLocation.X)
                    {
                        if (otherSpot.Y == checkLocation.Y)
                        {
                            data |= Neighbour.Left;
                        }
                        else if (otherSpot.Y + 1 == checkLocation.Y)
                        {
                            data |= Neighbour.BotLeft;
                        }
                        else if (otherSpot.Y - 1 == checkLocation.Y)
                        {
                            data |= Neighbour.TopLeft;
                        }
                    }
                    else if (otherSpot.X - 1 == checkLocation.X)
                    {
                        // Here the other cell lies one column to the right, with the same row
                        // choice as on the left side.
                        if (otherSpot.Y == checkLocation.Y)
                        {
                            data |= Neighbour.Right;
                        }
                        else if (otherSpot.Y + 1 == checkLocation.Y)
                        {
                            data |= Neighbour.BotRight;
                        }
                        else if (otherSpot.Y - 1 == checkLocation.Y)
                        {
                            data |= Neighbour.TopRight;
                        }
                    }
                    else if (otherSpot.Y + 1 == checkLocation.Y && otherSpot.X == checkLocation.X)
                    {
                        data |= Neighbour.Bot;
                    }
                    else if (otherSpot.Y - 1 == checkLocation.Y && otherSpot.X == checkLocation.X)
                    {
                        data |= Neighbour.Top;
                    }
                }
                dataArray[i] = data;
            }
            return dataArray;
        }

        /// <summary>
        /// Every case adds exactly one tile, which keeps _tiles aligned with _shape. A count of 8
        /// means all surrounding cells are filled, so the plain fill tile needs no orientation.
        /// Continuing the example, Top|Right has two bits and goes to GetTileWithTwoNeighbours.
        /// </summary>
        private void GenerateShapeModels(Neighbour[] neighbourData)
        {
            for (int i = 0; i < _shape.Length; i++)
            {
                Neighbour data = neighbourData[i];
                var neighbourCount = GetNeighbourCount(data);
                switch (neighbourCount)
                {
                    case 0:
                        _tiles.Add(GetTileWitNoNeighbour(_shape[i], data));
                        break;
                    case 1:
                        _tiles.Add(GetTileWithOneNeighbour(_shape[i], data));
                        break;
                    case 2:
                        _tiles.Add(GetTileWithTwoNeighbours(_shape[i], data));
                        break;
                    case 3:
                        _tiles.Add(GetTileWithThreeNeighbours(_shape[i], data));
                        break;
                    case 4:
                        _tiles.Add(GetTileWithFourNeighbours(_shape[i], data));
                        break;
                    case 5:
                        _tiles.Add(GetTileWithFiveNeighbours(_shape[i], data));
                        break;
                    case 6:
                        _tiles.Add(GetTileWithSixNeighbours(_shape[i], data));
                        break;
                    case 7:
                        _tiles.Add(GetTileWithSevenNeighbours(_shape[i], data));
                        break;
                    case 8:
                        _tiles.Add(_tile_Fill.Spawn(transform, _shape[i], Quaternion.identity));
                        break;
                }
            }
        }

        /// <summary>
        /// Ignores the mask. This is also the last fallback when only diagonal bits are set, for
        /// example for a cell that touches others only at a corner.
        /// </summary>
        private GameObject GetTileWitNoNeighbour(Coordinate2 position, Neighbour neighbours)
        {
            return _tile_Single.Spawn(transform, position, Quaternion.identity);
        }

        /// <summary>
        /// Picks the end cap by its orthogonal neighbour; the unrotated cap means the neighbour is
        /// below. If the single set bit is a diagonal, no test matches and the cell is drawn as a
        /// single tile.
        /// </summary>
        private GameObject GetTileWithOneNeighbour(Coordinate2 position, Neighbour neighbours)
        {
            if ((neighbours & Neighbour.Top) > 0)
            {
                return _tile_End.Spawn(transform, position, Quaternion.Euler(0, 0, 180f));
            }
            else if ((neighbours & Neighbour.Left) > 0)
            {
                return _tile_End.Spawn(transform, position, Quaternion.Euler(0, 0, -90f));
            }
            else if ((neighbours & Neighbour.Right) > 0)
            {
                return _tile_End.Spawn(transform, position, Quaternion.Euler(0, 0, 90f));
            }
            else if ((neighbours & Neighbour.Bot) > 0)
            {
                return _tile_End.Spawn(transform, position, Quaternion.identity);
            }
            return GetTileWitNoNeighbour(position, neighbours);
        }

        /// <summary>
        /// Opposite orthogonal pairs give a line, and adjacent pairs give a bend; the unrotated
        /// bend means Bot and Left. Top|Right from the example enters the Top branch, fails the Bot
        /// and Left tests, and spawns a bend rotated 180. A pair containing a diagonal, such as
        /// Top|TopRight, matches no pair and falls back to the end cap for Top.
        /// </summary>
        private GameObject GetTileWithTwoNeighbours(Coordinate2 position, Neighbour neighbours)
        {
            if ((neighbours & Neighbour.Top) > 0)
            {
                if ((neighbours & Neighbour.Bot) > 0)
                {
                    return _tile_Line.Spawn(transform, position, Quaternion.identity);
                }
                else if ((neighbours & Neighbour.Left) > 0)
                {
                    return _tile_Bend.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
                }
                else if ((neighbours & Neighbour.Right) > 0)
                {
                    return _tile_Bend.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
                }
                return GetTileWithOneNeighbour(position, neighbours);
            }
            else if ((neighbours & Neighbour.Right) > 0)
            {
                if ((neighbours & Neighbour.Left) > 0)
                {
                    return _tile_Line.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
                }
                else if ((neighbours & Neighbour.Top) > 0)
                {
                    return _tile_Bend.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
                }
                else if ((neighbours & Neighbour.Bot) > 0)
                {
                    return _tile_Bend.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
                }
                return GetTileWithOneNeighbour(position, neighbours);
            }
            else if ((neighbours & Neighbour.Bot) > 0)
            {
                if ((neighbours & Neighbour.Left) > 0)
                {
                    return _tile_Bend.Spawn(transform, position, Quaternion.identity);
                }
                return GetTileWithOneNeighbour(position, neighbours);
            }
            return GetTileWithOneNeighbour(position, neighbours);
        }

        /// <summary>
        /// A diagonal counts only when both orthogonals beside it are also set, which gives a
        /// filled corner; otherwise three orthogonals give a tee, unrotated for Top, Left and Bot.
        /// For example, Top|Right|TopRight spawns the corner at 180. Top|Right|BotLeft finds no
        /// corner or tee and falls back to the two-neighbour bend at 180.
        /// </summary>
        private GameObject GetTileWithThreeNeighbours(Coordinate2 position, Neighbour neighbours)
        {
            if ((neighbours & Neighbour.Top) > 0)
            {
                if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.TopLeft) > 0)
                {
                    return _tile_Corner.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
                }
                else if ((neighbours & Neighbour.Right) > 0 && (neighbours & Neighbour.TopRight) > 0)
                {
                    return _tile_Corner.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
                }
                else if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.Bot) > 0)
                {
                    return _tile_Tee.Spawn(transform, position, Quaternion.identity);
                }
                else if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.Right) > 0)
                {
                    return _tile_Tee.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
                }
                else if ((neighbours & Neighbour.Right) > 0 && (neighbours & Neighbour.Bot) > 0)
                {
                    return _tile_Tee.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
                }
                return GetTileWithTwoNeighbours(position, neighbours);
            }
            else if ((neighbours & Neighbour.Bot) > 0)
            {
                if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.BotLeft) > 0)
                {
                    return _tile_Corner.Spawn(transform, position, Quaternion.identity);
                }
                else if ((neighbours & Neighbour.Right) > 0 && (neighbours & Neighbour.BotRight) > 0)
                {
                    return _tile_Corner.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
                }
                else if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.Right) > 0)
                {
                    return _tile_Tee.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
                }
                return GetTileWithTwoNeighbours(position, neighbours);
            }
            return GetTileWithTwoNeighbours(position, neighbours);
        }

        /// <summary>
        /// The first branch takes masks containing Bot, apart from the exact four-orthogonal mask.
        /// The second branch needs Top, Left and Right, so Bot can be present there only when the
        /// mask is exactly the four orthogonals, which gives the cross. Top|Right|TopRight|BotLeft
        /// enters neither branch's patterns, so it falls back to three neighbours and becomes the
        /// corner at 180, dropping the lone diagonal.
        /// </summary>
        private GameObject GetTileWithFourNeighbours(Coordinate2 position, Neighbour neighbours)
        {
            // The cross has all four sides, which the branch below takes.
            if ((neighbours & Neighbour.Bot) > 0 && neighbours != (Neighbour.Bot | Neighbour.Left | Neighbour.Top | Neighbour.Right))
            {
                if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.Top) > 0)
                {
                    // With Bot, Left and Top all set, the filled diagonal on the left side chooses
                    // between the two edge-bend variants.
                    if ((neighbours & Neighbour.BotLeft) > 0)
                    {
                        return _tile_EdgebendTop.Spawn(transform, position, Quaternion.identity);
                    }
                    else if ((neighbours & Neighbour.TopLeft) > 0)
                    {
                        return _tile_EdgebendBot.Spawn(transform, position, Quaternion.identity);
                    }
                    return GetTileWithThreeNeighbours(position, neighbours);
                }
                else if ((neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.Right) > 0)
                {
                    if ((neighbours & Neighbour.BotLeft) > 0)
                    {
                        return _tile_EdgebendBot.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
                    }
                    else if ((neighbours & Neighbour.BotRight) > 0)
                    {
                        return _tile_EdgebendTop.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
                    }
                    return GetTileWithThreeNeighbours(position, neighbours);
                }
                else if ((neighbours & Neighbour.Right) > 0 && (neighbours & Neighbour.Top) > 0)
                {
                    if ((neighbours & Neighbour.BotRight) > 0)
                    {
                        return _tile_EdgebendBot.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
                    }
                    else if ((neighbours & Neighbour.TopRight) > 0)
                    {
                        return _tile_EdgebendTop.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
                    }
                    return GetTileWithThreeNeighbours(position, neighbours);
                }
                return GetTileWithThreeNeighbours(position, neighbours);
            }
            else if ((neighbours & Neighbour.Top) > 0 && (neighbours & Neighbour.Left) > 0 && (neighbours & Neighbour.Right) > 0)
            {
                if ((neighbours & Neighbour.Bot) > 0)
                {
                    return _tile_Cross.Spawn(transform, position, Quaternion.identity);
                }
                else if ((neighbours & Neighbour.TopRight) > 0)
                {
                    return _tile_EdgebendBot.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
                }
                else if ((neighbours & Neighbour.TopLeft) > 0)
                {
                    return _tile_EdgebendTop.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
                }
                return GetTileWithThreeNeighbours(position, neighbours);
            }
            return GetTileWithThreeNeighbours(position, neighbours);
        }

        /// <summary>
        /// With exactly five bits set, three absent diagonals leave all four orthogonals and the
        /// remaining diagonal present. So each of the first four tests is a cross with one filled
        /// corner: unrotated for TopRight, 90 for TopLeft, 180 for BotLeft and -90 for BotRight.
        /// Otherwise an orthogonal is missing, and the first missing side, checked in the order
        /// Right, Top, Left, Bot, orients the edge tile.
        /// </summary>
        private GameObject GetTileWithFiveNeighbours(Coordinate2 position, Neighbour neighbours)
        {
            if ((neighbours & Neighbour.BotLeft) == 0 &&
                (neighbours & Neighbour.BotRight) == 0 &&
                (neighbours & Neighbour.TopLeft) == 0)
            {
                return _tile_FillCross.Spawn(transform, position, Quaternion.identity);
            }
            else if ((neighbours & Neighbour.BotLeft) == 0 &&
                (neighbours & Neighbour.BotRight) == 0 &&
                (neighbours & Neighbour.TopRight) == 0)
            {
                return _tile_FillCross.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
            }
            else if ((neighbours & Neighbour.TopLeft) == 0 &&
                (neighbours & Neighbour.TopRight) == 0 &&
                (neighbours & Neighbour.BotRight) == 0)
            {
                return _tile_FillCross.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
            }
            else if ((neighbours & Neighbour.TopLeft) == 0 &&
                (neighbours & Neighbour.TopRight) == 0 &&
                (neighbours & Neighbour.BotLeft) == 0)
            {
                return _tile_FillCross.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
            }

            else if ((neighbours & Neighbour.Right) == 0)
            {
                return _tile_Edge.Spawn(transform, position, Quaternion.identity);
            }
            else if ((neighbours & Neighbour.Top) == 0)
            {
                return _tile_Edge.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
            }
            else if ((neighbours & Neighbour.Left) == 0)
            {
                return _tile_Edge.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
            }
            else if ((neighbours & Neighbour.Bot) == 0)
            {
                return _tile_Edge.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
            }
            return GetTileWithFourNeighbours(position, neighbours);
        }

        /// <summary>
        /// Exactly two bits are clear here. When both are diagonals on one side, the other six
        /// cells are all present and a filled tee is spawned: unrotated when both left diagonals
        /// are missing, 90 for both bottom ones, 180 for both right ones and -90 for both top ones.
        /// Two opposite missing diagonals give the junction. If an orthogonal is clear, nothing
        /// here matches and the five-neighbour handler picks an edge by the first missing side.
        /// </summary>
        private GameObject GetTileWithSixNeighbours(Coordinate2 position, Neighbour neighbours)
        {
            if ((neighbours & Neighbour.BotLeft) == 0 && (neighbours & Neighbour.TopLeft) == 0)
            {
                return _tile_FillTee.Spawn(transform, position, Quaternion.identity);
            }
            else if ((neighbours & Neighbour.BotLeft) == 0 && (neighbours & Neighbour.BotRight) == 0)
            {
                return _tile_FillTee.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
            }
            else if ((neighbours & Neighbour.BotRight) == 0 && (neighbours & Neighbour.TopRight) == 0)
            {
                return _tile_FillTee.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
            }
            else if ((neighbours & Neighbour.TopLeft) == 0 && (neighbours & Neighbour.TopRight) == 0)
            {
                return _tile_FillTee.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
            }
            else if ((neighbours & Neighbour.BotLeft) == 0 && (neighbours & Neighbour.TopRight) == 0)
            {
                return _tile_Junction.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
            }
            else if ((neighbours & Neighbour.BotRight) == 0 && (neighbours & Neighbour.TopLeft) == 0)
            {
                return _tile_Junction.Spawn(transform, position, Quaternion.identity);
            }
            return GetTileWithFiveNeighbours(position, neighbours);
        }

        /// <summary>
        /// Exactly one bit is clear. A missing diagonal gives the filled bend, unrotated when
        /// TopLeft is the gap. A missing orthogonal matches nothing here or in the six- and
        /// five-neighbour diagonal tests and ends in the edge choice; for example, every bit but
        /// Right gives the unrotated edge.
        /// </summary>
        private GameObject GetTileWithSevenNeighbours(Coordinate2 position, Neighbour neighbours)
        {
            if ((neighbours & Neighbour.TopLeft) == 0)
            {
                return _tile_FillBend.Spawn(transform, position, Quaternion.identity);
            }
            else if ((neighbours & Neighbour.BotLeft) == 0)
            {
                return _tile_FillBend.Spawn(transform, position, Quaternion.Euler(0, 0, 90));
            }
            else if ((neighbours & Neighbour.BotRight) == 0)
            {
                return _tile_FillBend.Spawn(transform, position, Quaternion.Euler(0, 0, 180));
            }
            else if ((neighbours & Neighbour.TopRight) == 0)
            {
                return _tile_FillBend.Spawn(transform, position, Quaternion.Euler(0, 0, -90));
            }
            return GetTileWithSixNeighbours(position, neighbours);
        }

        /// <summary>
        /// Counts set bits by clearing the lowest one on each pass with n &amp; (n - 1). Top|Right,
        /// 0b00010010, becomes 0b00010000 and then 0, so the result is 2. The result ranges from 0
        /// to 8.
        /// </summary>
        private static int GetNeighbourCount(Neighbour n)
        {
            int x = 0;
            while (n > 0)
            {
                n = n & (n - 1);
                ++x;
            }
            return x;
        }
    }
}
