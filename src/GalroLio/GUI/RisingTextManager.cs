/*
 * Spawns floating text elements with Spawn onto the bubbles canvas, pins them to world positions
 * through the main camera and makes them rise. Each spawned text is kept in a list and advanced by
 * DoLateUpdate, then removed and handed back through Recycle when its Finished event fires.
 */
using System.Collections.Generic;
using System.Linq;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio.GUI
{
    public class RisingTextManager
    {
        SessionManager _session;
        RectTransform _canvasParent;
        /// <summary>
        /// Texts still rising; DoLateUpdate advances exactly these.
        /// </summary>
        List<RisingTextInfo> _currentTexts = new List<RisingTextInfo>();
        const float RISE_HEIGHT = 50;
        const float RISE_DURATION = 1.0f;
        const string OUT_OF_RANGE_TEXT =
            "<color=#ff0>OUT OF RANGE</color>";
        const string BLOCKED_TEXT =
            "<color=#f64>BLOCKED</color>";
        /// <summary>
        /// Rich-text template for one material: {0} is the amount, {1} the sprite sheet name and
        /// {2} the sprite entry.
        /// </summary>
        const string MATERIAL_FORMAT_TEXT =
            "<size=100%>{0}<size=80%><sprite=\"{1}\" name=\"{2}\" tint=0> ";

        /// <summary>
        /// Hex colors with alpha, passed to CreateRisingTextWithColorHexString by the warning and
        /// error helpers.
        /// </summary>
        string WARNING_COLOR = "#F2BC00FF";
        string ERROR_COLOR = "#C8360FCC";

        /// <summary>
        /// Buffer shared by the text builders; each clears it with Length = 0 before writing.
        /// </summary>
        System.Text.StringBuilder _sb;

        public RisingTextManager(SessionManager session)
        {
            _session = session;
            _canvasParent = session.BubblesLayer.GetComponent<RectTransform>();
            _sb = new System.Text.StringBuilder();
        }

        public void IndicateOutOfRange(Vector3 position)
        {
            // Every create method follows the same steps: spawn under the canvas, set the text,
            // place it over the world position, start the rise, track it and subscribe the recycle
            // handler.
            var text = _session.GUIElements.Misc.Get<RisingTextInfo>((int)Misc.RisingTextInfo).Spawn(_canvasParent);
            text.WithText(OUT_OF_RANGE_TEXT)
                    .WithWorldPosition(position, _session.MainCamera.MainCamera)
                    .Rise(RISE_HEIGHT, RISE_DURATION);
            _currentTexts.Add(text);
            text.Finished += OnTextFinishedRising;
        }

        public void IndicateBlocked(Vector3 position)
        {
            var text = _session.GUIElements.Misc.Get<RisingTextInfo>((int)Misc.RisingTextInfo).Spawn(_canvasParent);
            text.WithText(BLOCKED_TEXT)
                    .WithWorldPosition(position, _session.MainCamera.MainCamera)
                    .Rise(RISE_HEIGHT, RISE_DURATION);
            _currentTexts.Add(text);
            text.Finished += OnTextFinishedRising;
        }

        public void InidicateMissingMaterials(Vector3 position, Assets.MaterialAmount[] missingMaterials)
        {
			_sb.Length = 0;
			_sb.AppendLine("<color=#f44>missing");
            // One formatted entry per missing material follows the header line; an empty array
            // leaves only the header.
            for (int i = 0; i < missingMaterials.Length; ++i)
            {
                _sb.AppendFormat(MATERIAL_FORMAT_TEXT,
                    missingMaterials[i].Amount,
                    missingMaterials[i].Material.SpriteSheet.name,
                    missingMaterials[i].Material.SpriteSheetEntry);
            }
            _sb.Append("</color>");
            var text = _session.GUIElements.Misc.Get<RisingTextInfo>((int)Misc.RisingTextInfo).Spawn(_canvasParent);
            text.WithText(_sb.ToString())
                    .WithWorldPosition(position, _session.MainCamera.MainCamera)
                    .Rise(RISE_HEIGHT, RISE_DURATION);
            _currentTexts.Add(text);
            text.Finished += OnTextFinishedRising;
        }

        public void CreateRisingTextWithColor(Vector3 position, string text, Color color)
        {
            var risingText = _session.GUIElements.Misc.Get<RisingTextInfo>((int)Misc.RisingTextInfo).Spawn(_canvasParent);
            // Here the color is set on the element itself, while the hex-string variant wraps the
            // text in color markup.
            risingText.SetColor(color);
            risingText.WithText(text)
                    .WithWorldPosition(position, _session.MainCamera.MainCamera)
                    .Rise(RISE_HEIGHT, RISE_DURATION);
            _currentTexts.Add(risingText);
            risingText.Finished += OnTextFinishedRising;
        }

        public void CreateRisingTextWithColorHexString(Vector3 position, string text, string colorHexStr)
        {
            _sb.Length = 0;
            _sb.Append("<color=");
            // A missing '#' is added, so "F2BC00FF" and "#F2BC00FF" both give
            // <color=#F2BC00FF>text</color>.
            if (!colorHexStr.StartsWith("#")) { _sb.Append("#"); }
            _sb.Append(colorHexStr);
            _sb.Append(">");
            _sb.Append(text);
            _sb.Append("</color>");
            var risingText = _session.GUIElements.Misc.Get<RisingTextInfo>((int)Misc.RisingTextInfo).Spawn(_canvasParent);
            risingText.WithText(_sb.ToString())
                    .WithWorldPosition(position, _session.MainCamera.MainCamera)
                    .Rise(RISE_HEIGHT, RISE_DURATION);
            _currentTexts.Add(risingText);
            risingText.Finished += OnTextFinishedRising;

        }

        public void CreateWarningRisingText(Vector3 position, string text)
        {
            CreateRisingTextWithColorHexString(position, text, WARNING_COLOR);

        }

        public void CreateErrorRisingText(Vector3 position, string text)
        {
            CreateRisingTextWithColorHexString(position, text, ERROR_COLOR);
        }



        /// <summary>
        /// Runs when a text finishes: it leaves the tracked list so DoLateUpdate stops updating it,
        /// then goes back through Recycle.
        /// </summary>
        public void OnTextFinishedRising(RisingTextInfo risingText)
        {
            _currentTexts.Remove(risingText);
            risingText.Recycle();
        }

        public void DoLateUpdate()
        {
            for (int i = 0; i < _currentTexts.Count; ++i)
            {
                _currentTexts[i].DoLateUpdate();
            }
        }
    }
}
