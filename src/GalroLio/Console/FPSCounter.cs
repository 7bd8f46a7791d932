/*
 * Shows a frame-rate number and a scrolling frame-time graph, and can be dragged with the pointer.
 * Each time it is enabled it builds a fresh translucent black texture, so the graph starts over.
 * Every frame, Update passes the unscaled frame time to UpdateGraph, which shifts the pixel buffer
 * by one row and draws the newest row. The number is refreshed about every 0.1 seconds.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GalroLio.Console
{
    public class FPSCounter : MonoBehaviour, IDragHandler
    {
        [SerializeField]
        private RectTransform _rt;

        [SerializeField]
        private RectTransform _parentRt;

        [SerializeField]
        private int _width = 120;

        [SerializeField]
        private int _height = 80;

        [SerializeField]
        private RawImage _fpsGraph;

        [SerializeField]
        private TMP_Text _fpsText;

        private Texture2D _graphTex;

        // Pixel buffer, applied to the texture when updated
        private Color32[] _rawPixels;
        /// <summary>
        /// Always _width * _height; set in OnEnable.
        /// </summary>
        private int _bufferSize;

        // Anchored position the counter starts at
        [SerializeField]
        private Vector2 _defaultPosition = new Vector2(40, -40);
        private const float TEXT_UPDATE_TIME = 0.1f;
        private float _textUpdateTimer;

        [Header("Graph Range")]
        public float BestFrameTime = 0.012f;
        public float WorstFrameTime = 0.033f;
        private readonly Color32 BEST_TIME_COLOR = new Color32(0, 255, 0, 90);
        private readonly Color32 WORST_TIME_COLOR = new Color32(255, 0, 0, 90);
        private readonly Color32 BLACK = new Color32(0, 0, 0, 90);

        private void OnEnable()
        {
            // Width and height are read here, so changes to them take effect the next time the
            // object is enabled.
            _graphTex = new Texture2D(_width, _height, TextureFormat.ARGB32, false);
            _bufferSize = _width * _height;
            _rawPixels = new Color32[_bufferSize];
            for (int i = 0; i < _bufferSize; i++)
            {
                _rawPixels[i] = BLACK;
            }

            _graphTex.SetPixels32(_rawPixels);
            _graphTex.Apply();
            _graphTex.filterMode = FilterMode.Point;

            _fpsGraph.texture = _graphTex;

            _rt.anchoredPosition = _defaultPosition;
        }
        
        private void UpdateGraph(float frameTime)
        {
            // Interpolate to the best time to how good the frame time was. 0 = Best | 1 = worst.
            float colorInterpolation = Mathf.Clamp01(Mathf.InverseLerp(BestFrameTime, WorstFrameTime, frameTime));

            // Copy all pixels one row down
            Array.Copy(_rawPixels, _width, _rawPixels, 0, _bufferSize - _width);

            // E.g. with the default range, a 0.0225 s frame gives 0.5, a color halfway between
            // green and red.
            Color32 c = Color32.Lerp(BEST_TIME_COLOR, WORST_TIME_COLOR, colorInterpolation);

            // Replace the last row with the new pixels
            float sizeOfFilledHorCol = (float)_width * colorInterpolation;
            // Only the last row of the buffer is rewritten. _bufferSize - i runs from _width down
            // to 1 across it, so the pixels nearest the row's end are filled; with width 120 and
            // interpolation 0.5, the final 60 pixels get the color and the rest black.
            for (int i = _bufferSize - _width; i < _bufferSize; i++)
            {
                if (_bufferSize - i <= sizeOfFilledHorCol)
                {
                    _rawPixels[i] = c;
                }
                else
                {
                    _rawPixels[i] = BLACK;
                }
            }

            _graphTex.SetPixels32(_rawPixels);
            _graphTex.Apply();            
        }


        private void Update()
        {
            _textUpdateTimer += Time.unscaledDeltaTime;
            if (_textUpdateTimer >= TEXT_UPDATE_TIME)
            {
                // Shows the rate implied by the current frame alone, floored; e.g. a 0.016 s frame
                // shows 62.
                _fpsText.text = Mathf.FloorToInt(1f / Time.unscaledDeltaTime).ToString();
                _textUpdateTimer = 0f;
            }
            UpdateGraph(Time.unscaledDeltaTime);
        }

        void IDragHandler.OnDrag(PointerEventData eventData)
        {
            Vector3 position;
            RectTransformUtility.ScreenPointToWorldPointInRectangle(_parentRt, Input.mousePosition, Camera.main, out position);

            // Moves the counter to the mouse's screen position.
            _rt.position = Input.mousePosition;
        }
    }
}
