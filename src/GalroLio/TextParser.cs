/*
 * Turns lightweight markup into TextMeshPro rich text in fixed passes. Caller replacements go
 * first. Then [t:key] tags become localized strings. Then ##bold##, ~italic~ and *emphasis* spans
 * and [s:sheet/icon] sprite tags are converted. Text inserted by the earlier passes goes through
 * the formatting passes too, so replacement values and localized strings may contain the same
 * markup.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio
{
    public static class TextParser
    {
        private static string _emphasisColor = "F2BC00FF";
        /// <summary>
        /// The lazy .+? pairs each opening marker with the nearest closing one, so "*a* and *b*"
        /// becomes two coloured spans. A span needs at least one character and cannot cross a line
        /// break.
        /// </summary>
        private static Regex _emphasisRegex = new Regex(@"\*(?<emstr>.+?)\*", RegexOptions.Multiline);
        private static Regex _italicRegex = new Regex(@"~(?<str>.+?)~", RegexOptions.Multiline);
        private static Regex _boldRegex = new Regex(@"##(?<str>.+?)##", RegexOptions.Multiline);
        /// <summary>
        /// Sheet and icon names are word characters only, and a trailing ":t" adds the tint flag;
        /// "[s:ui/coin:t]" becomes &lt;sprite="ui" name="coin" tint&gt;.
        /// </summary>
        private static Regex _spriteRegex = new Regex(@"\[s:(?<sprite>\w+)\/(?<icon>\w+)(?<tint>:t)?\]", RegexOptions.Multiline);
        private static Regex _translateRegex = new Regex(@"\[t:(?<locstr>\w+)\]", RegexOptions.Multiline);
        private static char[] REPLACEMENT_SPLIT = new char[] { ':' };

        public static string ParseText(string text, string[] replacements = null)
        {
            // sub-stitute each replacement from the passed arrayu
            if (replacements != null)
            {
                for (int i = 0; i < replacements.Length; i++)
                {
                    // Each replacement is "name:value", split at the first colon so the value may
                    // contain colons. An index of -1 (no colon) or 0 (empty name) is logged and
                    // skipped.
                    int index = replacements[i].IndexOf(':');
                    if (index < 1)
                    {
                        Debug.LogError("Wrong format for replacement parameter in ParseText: " + replacements[i]);
                        continue;
                    }

                    string replaceString = replacements[i].Substring(0, index);
                    string replaceWith = replacements[i].Substring(index + 1, replacements[i].Length - index - 1);
                    // A value of "T!key" is swapped for the localized entry of "key" before
                    // insertion.
                    if (replaceWith.StartsWith("T!"))
                    {
                        replaceWith = Localizer.Instance[replaceWith.Substring(2)];
                    }

                    string fullString = string.Format("[{0}]", replaceString);

                    // Replaces every occurrence of "[name]"; for example, "count:5" turns each
                    // "[count]" into "5".
                    text = text.Replace(fullString, replaceWith);
                }
            }

            // [t:...] tags denote localized entries, replace them first with the localized strings
            text = _translateRegex.Replace(text, m =>
            {
                string locKey = m.Groups["locstr"].Value;
                return Localizer.Instance[locKey];
            });

            // parse ##...## text tags, replace them with bold variant
            text = _boldRegex.Replace(text, m =>
            {
                return $"<b>{m.Groups["str"]}</b>";
            });

            // parse ~...~ text tags, replace them with italic variant
            text = _italicRegex.Replace(text, m =>
            {
                return $"<i>{m.Groups["str"]}</i>";
            });

            // parse *...* text tags, replace them with colored variant
            text = _emphasisRegex.Replace(text, m =>
            {
                return $"<color=#{_emphasisColor}>{m.Groups["emstr"]}</color>";
            });

            // parse [s:...] tags, replace them with inline sprites
            text = _spriteRegex.Replace(text, m =>
            {
                var sprite = m.Groups["sprite"];
                var icon = m.Groups["icon"];
                var tint = m.Groups["tint"];
                bool tintb = tint.Success;

                return $"<sprite=\"{sprite}\" name=\"{icon}\" {(tintb ? "tint" : string.Empty)}>";
            });

            return text;
        }
    }
}
