/*
 * Builds one bubble from pooled icon and text children, plus a tooltip string. Each add spawns a
 * child from its prefab, puts it under BubbleContentTransform and rebuilds the layout at once, so
 * the bubble's size is current when the call returns. Adds only append, so refilling without Clear
 * keeps the old children. Clear recycles every child it tracks and empties the tooltip.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using GalroLio.Backend;
using GalroLio.Utilities;
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class Bubble : MonoBehaviour
    {
        [Header("Prefabs")]
        public BubbleIcon BubbleIconPrefab;
        public BubbleText BubbleTextPrefab;

        [Header("Children Links")]
        public RectTransform BubbleContentTransform;
        [SerializeField] DynamicGUITooltip _tooltip;

        private GUIWorldPos _guiWorldPos;
        /// <summary>
        /// Fetched with GetComponent on first access and cached; if the component is missing, the
        /// lookup runs again on each access.
        /// </summary>
        public GUIWorldPos GUIWorldPos
        {
            get
            {
                if (_guiWorldPos == null)
                {
                    _guiWorldPos = GetComponent<GUIWorldPos>();
                }

                return _guiWorldPos;
            }
        }

        /// <summary>
        /// These lists track the spawned children so Clear can return each one to its pool.
        /// </summary>
        List<BubbleIcon> Icons = new List<BubbleIcon>();
        List<BubbleText> Texts = new List<BubbleText>();
        
        public void AddIcon(Sprite iconSprite, Color bgColor, Sprite iconOverlay)
        {
            var icon = BubbleIconPrefab.Spawn(Vector3.zero, Quaternion.identity);
            icon.Initialize(iconSprite, bgColor, iconOverlay);
            icon.transform.SetParent(BubbleContentTransform, false);

            Icons.Add(icon);
            // The layout is rebuilt immediately rather than on the next layout pass, so later code
            // sees the new size.
            LayoutRebuilder.ForceRebuildLayoutImmediate(BubbleContentTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(BubbleContentTransform);
        }

        public void AddTooltip(string tooltipText)
        {
            // This replaces the tooltip rather than appending to it.
            _tooltip.Text = tooltipText;
        }

        public void AddText(string text)
        {
            var bubbleText = BubbleTextPrefab.Spawn(Vector3.zero, Quaternion.identity);
            bubbleText.Initialize(text);
            bubbleText.transform.SetParent(BubbleContentTransform, false);

            // Unit scale is forced after reparenting; icons get the same reset inside
            // BubbleIcon.Initialize.
            bubbleText.transform.localScale = Vector3.one; 
            
            Texts.Add(bubbleText);
            LayoutRebuilder.ForceRebuildLayoutImmediate(BubbleContentTransform);
            LayoutRebuilder.ForceRebuildLayoutImmediate(BubbleContentTransform);

            // Adding text wipes the tooltip, so a text bubble never keeps a tooltip from earlier
            // icon content.
            _tooltip.Text = String.Empty;
        }
        
        public void Clear()
        {
            for (int i = 0; i < Icons.Count; i++)
            {
                Icons[i].Recycle();
            }
            
            Icons.Clear();

            for (int i = 0; i < Texts.Count; i++)
            {
                Texts[i].Recycle();
            }

            Texts.Clear();

            _tooltip.Text = String.Empty;
        }
    }
}
