/*
 * Reads milestone definitions from a JSON file with Json.NET and rewrites their strings in place
 * as display text. Titles, goal descriptions, units, message texts and reward tooltips are looked
 * up through Localizer; descriptions, units and messages are also run through TextParser. Inline
 * [portrait:...] and [highlight:...] tags are stripped from each message and turned into a sprite
 * and a highlight tag, held in arrays parallel to the messages. The result goes into a static
 * field that CurrentData exposes, so it stays null until LoadMilestoneDataFile has run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.RegularExpressions;
using GalroLio.Assets;
using UnityEngine;
using Sirenix.OdinInspector;
using Newtonsoft.Json;
using Object = System.Object;
using Utilities.Localization;

namespace GalroLio.GUI
{
    public static class MilestoneDataLoader
    {
        /// <summary>
        /// Captures the asset id after "portrait:" from word characters and slashes, e.g.
        /// [portrait:portraits/kerry_default].
        /// </summary>
        private static Regex _portraitRegex = new Regex(@"\[portrait:(?<assetId>[\w\/]+)\]", RegexOptions.Compiled);
        /// <summary>
        /// Captures a single word as the highlight tag, e.g. [highlight:map] yields map.
        /// </summary>
        private static Regex _highlightRegex = new Regex(@"\[highlight:(?<tag>\w+)\]", RegexOptions.Compiled);
        public const string DEFAULT_PORTRAIT_ASSETID = "portraits/kerry_default";
        public static Milestones _data = null;

        public static Milestones CurrentData => _data;

        public static Milestones LoadMilestoneDataFile(string path, AssetCollection assets)
        {
            string rawText = File.ReadAllText(path);
            _data = JsonConvert.DeserializeObject<Milestones>(rawText);
            TranslateMilestoneDataStrings(ref _data, assets);
            return _data;
        }

        private static void TranslateMilestoneDataStrings(ref Milestones milestones, AssetCollection assets)
        {
            for(int i = 0; i < milestones.Data.Length; i++)
            {
                // One shared parameter per milestone, with the target formatted with no decimal
                // places, so a target of 250 is passed as goalTarget:250.
                string[] formatParameters = new string[1] { string.Format("goalTarget:{0:0}", milestones.Data[i].Goal.Target) };
                milestones.Data[i].Title = Localizer.Instance[milestones.Data[i].Title];
                string goalDescription = Localizer.Instance[milestones.Data[i].Goal.Description];
                goalDescription = TextParser.ParseText(goalDescription, formatParameters);
                milestones.Data[i].Goal.Description = goalDescription;
                milestones.Data[i].Goal.Unit = TextParser.ParseText(Localizer.Instance[milestones.Data[i].Goal.Unit]);

                // Both arrays are sized to the message count, so index j refers to the same
                // message in all three arrays.
                milestones.Data[i].MessagePortraits = new UnityEngine.Sprite[milestones.Data[i].MessageTexts.Length];
                milestones.Data[i].MessageHighlights = new string[milestones.Data[i].MessageTexts.Length];
                for (int j = 0; j < milestones.Data[i].MessageTexts.Length; j++)
                {
                    string messageText = milestones.Data[i].MessageTexts[j];
                    messageText = Localizer.Instance[messageText];
                    messageText = TextParser.ParseText(messageText, formatParameters);

                    // Tags are read only after localization and parsing, so they come from the
                    // translated text; the portrait tag is taken first, then the highlight tag.
                    milestones.Data[i].MessagePortraits[j] = GetPortraitFromMessageAndRemoveTag(ref messageText, assets);
                    milestones.Data[i].MessageHighlights[j] = GetHighlightTag(ref messageText);
                    milestones.Data[i].MessageTexts[j] = messageText;
                }

                for(int k = 0; k < milestones.Data[i].Rewards.Length; k++)
                {
                    // The identifier field is overwritten with the translated text, so after
                    // loading it holds display text rather than a key.
                    string rewardToolTipString = Localizer.Instance[milestones.Data[i].Rewards[k].TooltipStringIdentifier];
                    milestones.Data[i].Rewards[k].TooltipStringIdentifier = rewardToolTipString;
                }
            }
        }

        private static UnityEngine.Sprite GetPortraitFromMessageAndRemoveTag(ref string message, AssetCollection assets)
        {
            // Only the first portrait tag is removed, and with no tag the default portrait is
            // returned. Example: "[portrait:portraits/a]Hi" becomes "Hi" with the sprite found for
            // portraits/a.
            var portraitMatch = _portraitRegex.Match(message);
            var assetIdGroup = portraitMatch.Groups["assetId"];
            if (portraitMatch.Success)
            {
                message = message.Remove(portraitMatch.Index, portraitMatch.Length);
                if (assetIdGroup.Success)
                {
                    return assets.Sprites.Find(assetIdGroup.Value);
                }
            }

            return assets.Sprites.Find(DEFAULT_PORTRAIT_ASSETID);
        }

        private static string GetHighlightTag(ref string messageText)
        {
            // Removes only the first highlight tag and returns its word, or null when there is
            // none.
            var highlightMatch = _highlightRegex.Match(messageText);
            if (highlightMatch.Success)
            {
                var highlightTag = highlightMatch.Groups["tag"].Value;
                messageText = messageText.Remove(highlightMatch.Index, highlightMatch.Length);
                return highlightTag;
            }

            return null;
        }
    }

    [Serializable]
    public class Milestones
    {
        public MilestoneData[] Data;
    }
}
