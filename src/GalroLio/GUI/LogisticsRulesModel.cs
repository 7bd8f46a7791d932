/*
 * Holds the logistics rules of one entity as an array of Rule entries. Each entry pairs a rule
 * type and item with the display name and icon resolved for it.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using System;
using UnityEngine;

namespace GalroLio.GUI
{
    [Serializable]
    public class LogisticsRulesModel
    {
        public readonly uint ID;
        public readonly LogisticsRulesModel.Rule[] Rules;

        public LogisticsRulesModel(uint id, Rule[] rules)
        {
            ID = id;
            Rules = rules;
        }

        /// <summary>
        /// Nested entry whose fields are set once in the constructor; Name and Icon arrive already
        /// resolved by LogisticsRulesModelBuilder.
        /// </summary>
        public class Rule
        {
            public readonly LogisticsRuleType Type;
            public readonly uint ItemID;
            public readonly string Name;
            public readonly Sprite Icon;
            public readonly LogisticsItemType ItemType;

            public Rule(engineflats.LogisticsRuleType type, uint itemID, string name, UnityEngine.Sprite icon, engineflats.LogisticsItemType itemType)
            {
                this.Type = type;
                this.ItemID = itemID;
                this.Name = name;
                this.Icon = icon;
                this.ItemType = itemType;
            }
        }
    }
}
