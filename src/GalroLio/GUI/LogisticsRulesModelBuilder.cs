/*
 * Reads a LogisticsRulesState buffer and builds a LogisticsRulesModel, giving each rule a name and
 * icon chosen by item type. Materials take theirs from the game database, and products take theirs
 * from a blueprint model.
 */
using engineflats;
using FlatBuffers;
using GalroLio.Assets;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GalroLio.GUI
{
    public static class LogisticsRulesModelBuilder
    {
        public static LogisticsRulesModel CreateLogisticsRulesModel(uint entityID, FlatBuffers.ByteBuffer buffer, SessionManager session)
        {
            engineflats.LogisticsRulesState flatMessage = engineflats.LogisticsRulesState.GetRootAsLogisticsRulesState(buffer);
            List<LogisticsRulesModel.Rule> rules = new List<LogisticsRulesModel.Rule>();

            for (int i = 0; i < flatMessage.RulesLength; i++)
            {
                var flatRule = flatMessage.Rules(i);
                // These defaults remain for item types other than material and product, and for
                // products whose blueprint can't be built: an empty name and the materials table's
                // default icon.
                var name = string.Empty;
                var icon = session.GameDB.Materials.DefaultValue.Icon;
                if (flatRule.Value.Item.ItemType == LogisticsItemType.Material)
                {
                    var material = session.GameDB.Materials.Find((ushort)flatRule.Value.Item.Id);
                    name = material.Name;
                    icon = material.Icon;
                }
                else if (flatRule.Value.Item.ItemType == LogisticsItemType.Product)
                {
                    // CreateBlueprintModel may return null, in which case the defaults above are
                    // kept.
                    var blueprint = BlueprintModelBuilder.CreateBlueprintModel(flatRule.Value.Item.Id, session);
                    if (blueprint != null)
                    {
                        name = blueprint.Name;
                        icon = blueprint.Icon;
                    }
                }

                rules.Add(new LogisticsRulesModel.Rule(flatRule.Value.Type, flatRule.Value.Item.Id, name, icon, flatRule.Value.Item.ItemType));
            }

            // The list is copied into an array, so the model holds a fixed set of rules.
            return new LogisticsRulesModel(entityID, rules.ToArray());
        }
    }
}
