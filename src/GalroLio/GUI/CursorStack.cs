/*
 * Keeps a global stack of cursor types and shows the topmost one using the cursor textures from
 * the asset collection. Initialize must run before push, pop or clear, which log an error and do
 * nothing otherwise. The mouse handlers show the pressed cursor while the left button is held, but
 * only when no special cursor is on top of the stack.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    public static class CursorStack
    {
        public enum CursorType
        {
            Normal,
            Pressed,
            Blocked,
            HorizontalResize,
            Pipette,
            Move,
            Demolish,
        }

        #region variables
        private static Stack<CursorType> _cursorStack;
        private static Dictionary<CursorType, CursorData> _cursorMap;
        private static InitializationFlag _initFlag;
        #endregion

        #region methods

        public static void Initialize(AssetCollection assetCollection, MouseInput mouseInput)
        {
            // The cursor map and stack are built only on the first call. The mouse handlers are
            // subscribed on every call.
            if (!_initFlag)
            {
                _cursorStack = new Stack<CursorType>();

                _cursorMap = new Dictionary<CursorType, CursorData>();

                _cursorMap[CursorType.Normal] = assetCollection.Cursors.Find("cursor_normal");
                _cursorMap[CursorType.Pressed] = assetCollection.Cursors.Find("cursor_pressed");
                _cursorMap[CursorType.Blocked] = assetCollection.Cursors.Find("cursor_blocked");
                _cursorMap[CursorType.HorizontalResize] = assetCollection.Cursors.Find("cursor_h_resize");
                _cursorMap[CursorType.Pipette] = assetCollection.Cursors.Find("cursor_pipette");
                _cursorMap[CursorType.Move] = assetCollection.Cursors.Find("cursor_move");
                _cursorMap[CursorType.Demolish] = assetCollection.Cursors.Find("cursor_demolish");

                _initFlag.Set();
            }

            mouseInput.Events.MouseDown += MouseButtonDown;
            mouseInput.Events.MouseUp += MouseButtonUp;
        }

        public static CursorType PeekCursor()
        {
            if (_cursorStack.Count > 0)
            {
                return _cursorStack.Peek();
            }

            // An empty stack reports Normal.
            return CursorType.Normal;
        }

        public static void PushCursor(CursorType cursorType)
        {
            if (!_initFlag)
            {
                Debug.LogError($"[CursorStack.PushCursor]: CursorStack is not initialized!");
                return;
            }

            // Normal is never stored on the stack, so pushing it only refreshes the displayed
            // cursor.
            if (cursorType != CursorType.Normal)
            {
                _cursorStack.Push(cursorType);
            }

            UpdateCursor();
        }

        public static void PopCursor()
        {
            if (!_initFlag)
            {
                Debug.LogError($"[CursorStack.PopCursor]: CursorStack is not initialized!");
                return;
            }

            if (_cursorStack.Count > 0)
            {
                // Popping an empty stack does nothing and leaves the displayed cursor unchanged.
                _cursorStack.Pop();

                UpdateCursor();
            }
        }

        public static void Clear()
        {
            if (!_initFlag)
            {
                Debug.LogError($"[CursorStack.Clear]: CursorStack is not initialized!");
                return;
            }

            _cursorStack.Clear();

            UpdateCursor();
        }

        #endregion

        #region helpers
        public static void MouseButtonDown(MouseState state)
        {
            if (!_initFlag || !state.Buttons.Left.IsDown)
            {
                return;
            }

            // Pressed feedback appears only when no special cursor is on top, so a cursor such as
            // Move or Demolish stays visible during a click.
            if (_cursorStack.Count == 0 || _cursorStack.Peek() == CursorType.Normal)
            {
                var cursor = _cursorMap[CursorType.Pressed];
                Cursor.SetCursor(cursor.Texture, cursor.Offset, CursorMode.Auto);
            }
        }

        public static void MouseButtonUp(MouseState state)
        {
            if (!_initFlag || !state.Buttons.Left.IsUp)
            {
                return;
            }

            if (_cursorStack.Count == 0 || _cursorStack.Peek() == CursorType.Normal)
            {
                var cursor = _cursorMap[CursorType.Normal];
                Cursor.SetCursor(cursor.Texture, cursor.Offset, CursorMode.Auto);
            }
        }

        private static void UpdateCursor()
        {
            if (_cursorStack.Count > 0)
            {
                var cursor = _cursorMap[_cursorStack.Peek()];
                Cursor.SetCursor(cursor.Texture, cursor.Offset, CursorMode.Auto);
            }
            else
            {
                // An empty stack restores the system default cursor through a null texture. This
                // differs from MouseButtonUp, which sets the Normal cursor texture explicitly.
                Cursor.SetCursor(null, Vector2.zero, CursorMode.Auto);
            }
        }

        #endregion
    }
}
