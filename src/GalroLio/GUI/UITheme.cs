/*
 * Stores the palette of named UI colours for a theme asset and resolves colours from names,
 * research IDs and buildable colour IDs. The fields are public and serialized, so values saved in
 * the asset override the defaults written here. GetColorByName goes through the static LookupColor
 * table to an index and then a switch, GetResearchColorFromID maps fixed IDs to research colours,
 * and GetBuildableColorFromID indexes BuildableColors. Each lookup returns a fallback colour for
 * unknown input rather than failing.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GalroLio.GUI
{
    [CreateAssetMenu(menuName = "UI/Theme", fileName = "new UITheme")]
    public class UITheme : ScriptableObject
    {
        [Header("UI Colors")]
        public Color White = new Color32(255, 255, 255, 255);
        public Color Black = new Color32(255, 255, 255, 255);
        public Color InputColor = new Color32(0, 255, 221, 255);
        public Color OutputColor = new Color32(230, 255, 0, 255);
        public Color Bright = new Color32(213, 207, 187, 204);
        public Color Dark = new Color32(61, 51, 39, 204);
        public Color Highlight = new Color32(104, 188, 163, 255);
        public Color Accent = new Color32(200, 54, 15, 204);
        public Color Selection = new Color32(255, 118, 26, 204);
        public Color Dark_Accent = new Color32(67, 41, 53, 204);
        public Color Warning = new Color32(242, 188, 0, 255);
        public Color Disabled = new Color32(128, 128, 128, 128);
        public Color Okay = new Color32(146, 204, 35, 255);
        /// <summary>
        /// Success and Science have no initializer, so they stay at default(Color), fully
        /// transparent black, until set in the asset.
        /// </summary>
        public Color Success;
        public Color Dimmed50 = new Color32(255, 255, 255, 128);
        public Color Science;

        [Header("Monetary Display Colors")]
        public Color PositiveBalance = new Color32(54, 133, 64, 255);
        public Color PositiveBalanceBright = new Color32(65, 200, 97, 255);
        public Color NegativeBalance = new Color32(200, 54, 15, 255);
        public Color NegativeBalanceBright = new Color32(255, 72, 72, 255);

        [Header("Research Data Colors")]
        public Color ResearchData_Mechanics = new Color32(95, 183, 251, 255);
        public Color ResearchData_Electronics = new Color32(226, 207, 117, 255);
        public Color ResearchData_Hydraulics = new Color32(156, 135, 239, 255);
        public Color ResearchData_Precision_Mechanics = new Color32(179, 231, 85, 255);
        public Color ResearchData_Heavy_Machinery = new Color32(213, 111, 125, 255);
        public Color ResearchData_Basic_Research = new Color32(65, 200, 97, 255);
        public Color ResearchData_Chemistry = new Color32(231, 158, 85, 255);

        /// <summary>
        /// Indexed by the byte passed to GetBuildableColorFromID; with the four default entries,
        /// the valid IDs are 0 to 3.
        /// </summary>
        [Header("Coloring Widget Colors")]
        public Color[] BuildableColors = new Color[] { new Color32(251, 83, 55, 255),
            new Color32(179, 91, 130, 255),
            new Color32(248, 124, 36, 255),
            new Color32(98, 177, 167, 255),
        };

        /// <summary>
        /// Returns a copy of the colour with its alpha replaced rather than scaled: a colour with
        /// alpha 0.8 and pPercentage 0.5 comes back with alpha 0.5.
        /// </summary>
        public Color GetFadedColor(Color pColor, float pPercentage)
        {
            Color res = pColor;
            res.a = pPercentage;
            return res;
        }

        public Color GetColorByName(string colorname)
        {
            Color color = Color.clear;
            int index;
            // Null is checked first because Dictionary.TryGetValue throws on a null key; names
            // match case-sensitively, and any name not in LookupColor returns Color.clear.
            if (colorname != null && LookupColor.TryGetValue(colorname, out index))
            {
                // These case numbers must match the indices in LookupColor; an index with no case
                // here would also fall through to Color.clear.
                switch (index)
                {
                    case 0:
                        color = White;
                        break;

                    case 1:
                        color = Black;
                        break;

                    case 2:
                        color = Bright;
                        break;

                    case 3:
                        color = Dark;
                        break;

                    case 4:
                        color = Highlight;
                        break;

                    case 5:
                        color = Accent;
                        break;

                    case 6:
                        color = Selection;
                        break;

                    case 7:
                        color = Dark_Accent;
                        break;

                    case 8:
                        color = Warning;
                        break;

                    case 9:
                        color = Disabled;
                        break;

                    case 10:
                        color = Okay;
                        break;

                    case 11:
                        color = Success;
                        break;

                    case 12:
                        color = Science;
                        break;
                }
            }
            return color;
        }

        /// <summary>
        /// Static and shared by every theme, with thirteen names only; InputColor, OutputColor,
        /// Dimmed50 and the balance, research and buildable colours cannot be fetched by name.
        /// </summary>
        private static Dictionary<string, int> LookupColor = new Dictionary<string, int>
        {
            { "White",0 },
            { "Black",1 },
            { "Bright",2 },
            { "Dark",3 },
            { "Highlight",4 },
            { "Accent",5 },
            { "Selection",6 },
            { "Dark_Accent",7 },
            { "Warning",8 },
            { "Disabled",9 },
            { "Okay",10 },
            { "Success",11 },
            { "Science",12 }
        };

        public Color GetResearchColorFromID(ushort id)
        {
            // Only IDs 3 to 7, 9 and 10 have research colours; any other ID, such as 8, falls back
            // to Bright.
            switch (id)
            {
                case 3:
                    return ResearchData_Mechanics;

                case 4:
                    return ResearchData_Electronics;

                case 5:
                    return ResearchData_Hydraulics;

                case 6:
                    return ResearchData_Precision_Mechanics;

                case 7:
                    return ResearchData_Heavy_Machinery;

                case 9:
                    return ResearchData_Basic_Research;

                case 10:
                    return ResearchData_Chemistry;

                default:
                    return Bright;
            }
        }

        public Color GetBuildableColorFromID(byte id)
        {
            // Out-of-range IDs fall back to the first entry, so ID 5 with four colours returns
            // index 0; the array therefore needs at least one entry.
            if (id >= BuildableColors.Length)
            {
                return BuildableColors[0];
            }

            return BuildableColors[id];
        }
    }
}
