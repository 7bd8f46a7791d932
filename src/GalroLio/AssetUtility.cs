/*
 * Builds TextMeshPro rich-text strings for tooltips and inline icons from game asset objects and
 * data manifests, and resolves names, icons and colours for objects and research data. The larger
 * tooltip builders start a StringBuilder with an enlarged, vertically offset title line. They then
 * append sections whose headings come from GetSubsectionHeaderString and whose entries use inline
 * sprite tags of the form sprite="sheet" name="entry". Icon ids stored in manifests are strings of
 * the form sheet/entry, split on the slash to fill those tags.
 */
using System.Text;
using engineflats;
using GalroLio.Assets;
using GalroLio.GUI;
using UnityEngine;
using Utilities.Localization;
using FeatureValue = GalroLio.Assets.FeatureValue;
using MaterialAmount = GalroLio.Assets.MaterialAmount;

namespace GalroLio
{

    public class AssetUtility
    {
        /// <summary>
        /// Writes both defaults first and replaces each one only when the synchronizer holds the
        /// matching state for the id. A null synchronizer or a missing state therefore leaves
        /// defaultName and the sprite set's default. Name and icon are resolved independently, so
        /// an object can get a real name with the default icon.
        /// </summary>
        public static void GetObjectNameAndIconFromID(uint id, out string name, out Sprite icon, GameDB gameDB, StateSynchronizer stateSync, string defaultName = "???")
        {
            icon = gameDB.Assets.Sprites.DefaultValue;
            name = defaultName;
            if (stateSync != null)
            {
                if (stateSync.TryGetStateOfObject(id, StateType.Name, out var nameState))
                {
                    // The raw name state is read as a NameState root, and its name is localized
                    // and parsed before it is returned.
                    var nameFlat = NameState.GetRootAsNameState(nameState);
                    name = nameFlat.Name.LocalizeAndParse();
                }
                if (stateSync.TryGetStateOfObject(id, StateType.Icon, out var iconState))
                {
                    // The IconState's icon asset id is passed to Find, and whatever it returns
                    // replaces the default icon.
                    icon = gameDB.Assets.Sprites.Find(IconState.GetRootAsIconState(iconState).IconAssetID);
                }
            }
        }

        public static string GetFeatureTooltip(Feature feat, bool isMandatory)
        {
            // The feature's sprite sits inline before its name on the enlarged title line, and the
            // description follows on the next line.
            StringBuilder sb = new StringBuilder($"<voffset=1.2em><line-height=130%><size=120%><sprite=\"{feat.SpriteSheet.name}\" name=\"{feat.SpriteSheetEntry}\"> {feat.Name}</size></line-height></voffset>\n{feat.Description}");
            // Mandatory features get an extra line in f2bc00 with a tinted warning sprite and the
            // localized hint.
            if (isMandatory)
                sb.Append($"\n<voffset=-0.5em><color=#f2bc00><sprite=\"icons_common\" name=\"warning\" tint> {Localizer.Instance["BD_MandatoryFeature_Hint"]}</color></voffset>");
            return sb.ToString();
        }

        /// <summary>
        /// Returns the material name as a title, followed by two sections: stack size, and the buy
        /// price of a whole stack formatted by ToMonetaryString.
        /// </summary>
        public static string GetMaterialTooltip(CraftingMaterial material)
        {
            StringBuilder sb = new StringBuilder($"<voffset=1em><line-height=110%><size=120%>{material.Name}</size></line-height></voffset>\n");
            // Stack size
            sb.Append(GetSubsectionHeaderString(Localizer.Instance["LBL_stack_size"], "FF0"));
            sb.AppendLine(material.StackSize.ToString());
            // Buy price (of whole stack)
            sb.Append(GetSubsectionHeaderString(Localizer.Instance["LBL_stack_price"], "FF0"));
            sb.AppendLine(material.StackBuyPrice.ToMonetaryString());
            return sb.ToString();
        }

        public static string GetModuleTooltip(Module module, float duration = 0)
        {
            StringBuilder sb = new StringBuilder($"<voffset=1em><line-height=110%><size=120%>{module.Name}</size></line-height></voffset>\n");
            // Category | tier
            sb.Append($"<voffset=0.2em><color=#ff7fc4>[t:G_module] | [t:{module.Category.Name}] | <b>[t:G_Tier] {module.Tier + 1}</b></color></voffset>\n");
            // Input materials
            sb.Append(GetSubsectionHeaderString(Localizer.Instance["BD_Required_Materials"], "FF0"));
            // Each input line is the amount, an x, the inline icon without a link tag, then the
            // material name; an amount of 3 gives 3x, the icon and the name.
            for (int i = 0; i < module.InputMaterials.Length; i++)
            {
                CraftingMaterial material = module.InputMaterials[i].Material;
                string mat = GetInlineMaterialIconString(material, false);
                sb.AppendFormat("{0}x{1} {2}\n", module.InputMaterials[i].Amount, mat, module.InputMaterials[i].Material.Name);
            }
            // Duration
            if (duration != 0)
                sb.AppendFormat("<sprite=\"icons_common\" name=\"wait\"> {0:##}s\n", duration, "</line-height></voffset>");
            // Crafters
            if (module.Material.Crafters != null && module.Material.Crafters.Length > 0)
            {
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["LBL_crafted_with"], "FF0"));
                // Crafters and CraftingTimes are read with the same index, so the material needs a
                // crafting time at each crafter's position.
                for (int i = 0; i < module.Material.Crafters.Length; i++)
                {
                    Crafter crafter = module.Material.Crafters[i];
                    // A crafter without a sprite sheet gets ??? as its sheet name, which keeps the
                    // sprite tag well formed.
                    var spriteSheet = crafter.SpriteSheet != null ? crafter.SpriteSheet.name : "???";
                    sb.AppendFormat("<sprite=\"{0}\" name=\"{1}\"> {2} <sprite=\"icons_common\" name=\"wait\"> {3:##}s\n",
                        spriteSheet,
                        crafter.SpriteSheetEntry,
                        crafter.Name,
                        module.Material.CraftingTimes[i]);
                }
            }

            // Features
            if (module.Features.Length > 0)
            {
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["BD_Features"], "FF0"));
                for (int i = 0; i < module.Features.Length; i++)
                {
                    FeatureValue featureValue = module.Features[i];
                    // Feature values are stored in tenths and shown with one decimal, so 25 prints
                    // as 2.5 and -5 as -0.5. Argument {4} is the colour and {3} the value. A
                    // negative value uses FF0; otherwise a drawback uses FF761A and any other
                    // feature uses 68BCA3.
                    sb.AppendFormat("<sprite=\"{0}\" name=\"{1}\"> {2} <color=#{4}>{3}</color>\n", featureValue.Feature.SpriteSheet.name, featureValue.Feature.SpriteSheetEntry, featureValue.Feature.Name, (featureValue.Value * 0.1f).ToString("0.0"), featureValue.Value < 0 ? "FF0" : featureValue.Feature.IsDrawback ? "FF761A" : "68BCA3");
                }
            }
            // Data Yield
            if (module.SamplingDataYield.Length > 0)
            {
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["G_DataYield"], "FF0"));
                for (int i = 0; i < module.SamplingDataYield.Length; i++)
                {
                    SamplingDataAmount dataEntry = module.SamplingDataYield[i];
                    // A data type without a sprite sheet writes an empty sheet name into the tag
                    // instead of reading a missing sheet.
                    var spriteSheet = string.Empty;
                    if (dataEntry.Type.SpriteSheet != null)
                        spriteSheet = dataEntry.Type.SpriteSheet.name;
                    sb.AppendFormat("{0}x<sprite=\"{1}\" name=\"{2}\"> {3}\n", dataEntry.Amount, spriteSheet, dataEntry.Type.SpriteSheetEntry, dataEntry.Type.Name.Localize());

                }
            }
            // Market price
            if (module.BaseMarketPrice > 0)
            {
                // A positive base price adds a price section in enlarged text. A price of zero or
                // below adds only the cannot-be-sold heading, with no content under it.
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["MAR_Market_Price"], "FF0"));
                sb.AppendFormat("<size=120%>{0}</size>", module.BaseMarketPrice.ToMonetaryString());
            }
            else
            {
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["LBL_cannot_be_sold"], "FF0"));

            }

            return sb.ToString();
        }
        /// <summary>
        /// Returns an empty string when the id has no buildable properties. Otherwise the title is
        /// the localized object type name. The tile count, crafting and inventory sections follow,
        /// each only when the manifest has that property for the id.
        /// </summary>
        public static string GetBuildableTooltip(ushort id, GameDataManifest dataManifest, ushort[] onlyShowModules = null)
        {
            BuildablePropertyManifest buildableProperty;
            if (!dataManifest.BuildableProperties.TryGetValue(id, out buildableProperty))
                return string.Empty;
            var localizer = Localizer.Instance;
            var name = localizer[dataManifest.ObjectTypes[id].Name];
            StringBuilder sb = new StringBuilder($"<voffset=1em><line-height=110%><size=120%>{name}</size></line-height></voffset>\n");
            // Tile size
            StaticDimensionPropertyManifest tileSize;
            // The tile count is the number of blocked tiles; a footprint with no blocked tiles
            // prints no line.
            if (dataManifest.StaticDimensionProperties.TryGetValue(id, out tileSize) && tileSize.BlockedTiles.Length > 0)
            {
                sb.Append($"{tileSize.BlockedTiles.Length} {"g_tiles".Localize()}\n");
            }
            // Crafting times of modules
            if(dataManifest.CrafterProperties.TryGetValue(id, out var crafter))
            {
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["TITLE_Crafting"], "FF0"));


                for (int i = 0; i < crafter.PossibleModules.Length; i++)
                {
                    var module = crafter.PossibleModules[i];
                    // onlyShowModules filters by module id. With null, every possible module is
                    // shown; with an empty array, all are skipped, but the Crafting heading is
                    // still printed.
                    if(onlyShowModules != null && System.Array.IndexOf(onlyShowModules, module.ModuleID) < 0)
                    {
                        continue;
                    }
                    var moduleManifest = dataManifest.Modules[module.ModuleID];
                    // IconAssetID must contain a slash: the part before it becomes the sprite
                    // sheet and the part after it the entry. For example, icons_x/drill gives
                    // sheet icons_x and entry drill.
                    var spriteSheet = moduleManifest.IconAssetID.Split('/');
                    sb.AppendFormat("<sprite=\"{0}\" name=\"{1}\"> {2} <sprite=\"icons_common\" name=\"wait\"> {3:##}s\n",
                        spriteSheet[0],
                        spriteSheet[1],
                        Localizer.Instance[moduleManifest.Name],
                        module.Duration);
                }
            }
            // Inventories
            if (dataManifest.InventoryProperties.TryGetValue(id, out var inventory) && inventory.NumberOfSlots > 0)
            {
                sb.Append(GetSubsectionHeaderString(Localizer.Instance["G_Inventory"], "FF0"));
                // No newline follows the slot count, as this is the last section of the tooltip.
                sb.Append($"{inventory.NumberOfSlots} {"g_slots".Localize()}");
            }

            return sb.ToString();
        }

        /// <summary>
        /// Title plus description with no sections; the name and description are inserted as they
        /// are.
        /// </summary>
        public static string GetProductTypeTooltip(ProductType productType)
        {
            return $"<voffset=1.2em><line-height=130%><size=120%>{productType.Name}</size></line-height></voffset>\n{productType.Description}";
        }

        /// <summary>
        /// Unlike the product type tooltip, both name and description pass through LocalizeAndParse
        /// before insertion.
        /// </summary>
        public static string GetModuleCategoryTooltip(ModuleCategory category)
        {
            return $"<voffset=1.2em><line-height=130%><size=120%>{category.Name.LocalizeAndParse()}</size></line-height></voffset>\n{category.Description.LocalizeAndParse()}";
        }

        public static void AppendCompactMaterialAmountString(StringBuilder sb, MaterialAmount material)
        {
            // Appends the amount, an x, a space and the material's inline icon, such as 3x
            // followed by the sprite tag; no name or newline is added.
            sb.AppendFormat("{0}x {1}", material.Amount.ToString(), GetInlineMaterialIconString(material.Material, false));
        }
        public static string GetInlineMaterialIconString(CraftingMaterial material, bool appendLinkTag)
        {
            if (appendLinkTag)
            {
                // The sprite is wrapped in a link tag whose id is the material name, which makes
                // the icon a link identified by that name.
                return $"<link=\"{material.Name}\"><sprite=\"{material.SpriteSheet.name}\" name=\"{material.SpriteSheetEntry}\"></link>";
            }
            else
            {
                // Only the plain-sprite branch guards reading the sprite sheet: any exception is
                // logged with the material name, and the common unknown icon is returned instead.
                try
                {
                    return $"<sprite=\"{material.SpriteSheet.name}\" name=\"{material.SpriteSheetEntry}\">";
                }
                catch
                {
                    Debug.LogError("[AssetUtility.GetInlineMaterialIconString] MISSING SHEET: " + material.Name);
                    return $"<sprite=\"icons_common\" name=\"unknown\">";
                }
            }
        }

        public static string GetInlineModuleIconString(Module module)
        {
            // A module's icon is its material's icon, always wrapped in a link tag.
            return GetInlineMaterialIconString(module.Material, true);
        }

        public static string GetSubsectionHeaderString(string name, string color = "fff")
        {
            // color is hex without the #. The name is drawn at alpha CC, then alpha is reset to FF
            // so the following text is opaque. The trailing newline puts the section content on
            // its own line.
            return $"<voffset=-0.5em><color=#{color}><alpha=#CC>{name}<alpha=#FF></color></voffset>\n";
        }

        public static string GetSpriteString(string spriteSheet, string spriteSheetEntry, bool tint)
        {
            // With tint, the sprite takes the colour of surrounding color tags;
            // GetResearchProjectTooltip relies on this to colour research data icons.
            return $"<sprite=\"{spriteSheet}\" name=\"{spriteSheetEntry}\"{(tint ? " tint" : string.Empty)}>";
        }

        public static string InColorTags(string content, Color color)
        {
            // Only RGB is written, so the colour's alpha does not reach the tag.
            return $"<color=#{ColorUtility.ToHtmlStringRGB(color)}>{content}</color>";
        }

        public static Color GetResearchDataColor(SamplingDataType dataType, UITheme theme)
        {
            // Checks suffixes of the sprite entry in a fixed order and returns the theme colour of
            // the first match, so an entry ending in heavy gets ResearchData_Heavy_Machinery. An
            // entry that matches none returns Color.clear.
            if (dataType.SpriteSheetEntry.EndsWith("basic"))
            {
                return theme.ResearchData_Basic_Research;
            }
            else if (dataType.SpriteSheetEntry.EndsWith("chemistry"))
            {
                return theme.ResearchData_Chemistry;
            }
            else if (dataType.SpriteSheetEntry.EndsWith("electronics"))
            {
                return theme.ResearchData_Electronics;
            }
            else if (dataType.SpriteSheetEntry.EndsWith("mechanics"))
            {
                return theme.ResearchData_Mechanics;
            }
            else if (dataType.SpriteSheetEntry.EndsWith("heavy"))
            {
                return theme.ResearchData_Heavy_Machinery;
            }
            else if (dataType.SpriteSheetEntry.EndsWith("hydraulics"))
            {
                return theme.ResearchData_Hydraulics;
            }
            else if (dataType.SpriteSheetEntry.EndsWith("precision"))
            {
                return theme.ResearchData_Precision_Mechanics;
            }
            return Color.clear;
        }

        public static string GetResearchProjectTooltip(ResearchProject project, GameDB gameDB, UITheme theme)
        {
            StringBuilder sb = new StringBuilder($"<voffset=1em><line-height=110%><size=120%>{project.Name}</size></line-height></voffset>\n");
            // Research project requirements
            sb.Append(GetSubsectionHeaderString(Localizer.Instance["BD_Requirements"], "FF0"));

            // Each required data type is shown as a tinted sprite wrapped in its research colour,
            // followed by the amount and the type's name.
            foreach (var requirement in project.RequiredData)
            {
                var dataType = requirement.Type;
                var color = GetResearchDataColor(dataType, theme);
                sb.Append(InColorTags(GetSpriteString(dataType.SpriteSheet.name, dataType.SpriteSheetEntry, true), color) + " ");
                sb.Append($"{requirement.Amount} {dataType.Name}\n");
            }
            // Unlocks
            if (project.UnlocksBuildables.Length > 0)
            {
                sb.Append(GetSubsectionHeaderString("research_tooltip_unlocks_buildable".Localize(), "0F0"));
                for (int i = 0; i < project.UnlocksBuildables.Length; i++)
                {
                    // Buildable ids are cast to int to index the manifest's icon properties here
                    // and its object types below.
                    var iconProperty = gameDB.Manifest.IconProperties[(int)project.UnlocksBuildables[i]];
                    var sprite = gameDB.Assets.Sprites.Find(iconProperty.IconAssetID);
                    // If Find returns the default sprite, the icon id is not split, and the common
                    // unknown icon is written instead.
                    if (sprite != gameDB.Assets.Sprites.DefaultValue)
                    {
                        var split = iconProperty.IconAssetID.Split('/');
                        sb.Append(GetSpriteString(split[0], split[1], false));
                    }
                    else
                    {
                        sb.Append(GetSpriteString("icons_common", "unknown", false));
                    }
                    sb.Append(" " + gameDB.Manifest.ObjectTypes[(int)project.UnlocksBuildables[i]].Name + "\n");
                }
            }
            if (project.UnlocksModules.Length > 0)
            {
                sb.Append(GetSubsectionHeaderString("research_tooltip_unlocks_modules".Localize(), "0F0"));
                for (int i = 0; i < project.UnlocksModules.Length; i++)
                {
                    var module = project.UnlocksModules[i];
                    // If a module's material has no sprite sheet, the icons_common sheet is used
                    // with the material's own entry.
                    var spriteSheet = module.Material.SpriteSheet != null ? module.Material.SpriteSheet.name : "icons_common";
                    sb.Append(GetSpriteString(spriteSheet, module.Material.SpriteSheetEntry, false) + " ");
                    sb.AppendFormat(module.Name + "\n");
                }
            }
            if (project.UnlocksProductTypes.Length > 0)
            {
                sb.Append(GetSubsectionHeaderString("research_tooltip_unlocks_producttypes".Localize(), "0F0"));
                for (int i = 0; i < project.UnlocksProductTypes.Length; i++)
                {
                    var pType = project.UnlocksProductTypes[i];
                    // Product types hold their sheet name as a string, which goes into the tag
                    // directly.
                    sb.Append(GetSpriteString(pType.SpriteSheet, pType.SpriteSheetEntry, false) + " ");
                    sb.Append(project.UnlocksProductTypes[i].Name + "\n");
                }
            }

            if (project.DiscoveryPoints > 0)
            {
                // Shown only when above zero: a label in 0F0, a plus sign, the number, and a
                // tinted discovery sprite.
                sb.AppendFormat("<voffset=-0.5em><color=#0F0>{0}:</color> +{1}<sprite=\"icons_common\" name=\"discovery\" tint></voffset>\n", Localizer.Instance["MAR_Market_Discovery"], project.DiscoveryPoints.ToString());
            }

            return sb.ToString();
        }

        public static string GetMissingMaterialsBubbleTooltip(CraftingMaterial[] missingMaterials)
        {
            // The whole list, heading included, sits inside one f63 colour tag. Each sprite has
            // tint=0, so icons keep their own colours against the coloured text.
            var sb = new StringBuilder("<color=#f63>");
            sb.Append("g_missing_materials".Localize());
            sb.Append(":\n");
            for (int i = 0; i < missingMaterials.Length; i++)
            {
                var material = missingMaterials[i];
                sb.AppendFormat("<sprite=\"{0}\" name=\"{1}\" tint=0> {2}\n", material.SpriteSheet.name, material.SpriteSheetEntry, material.Name);
            }
            sb.Append("</color>");
            return sb.ToString();
        }

        /// <summary>
        /// Returns "sheet/entry" ids. A null model and any state other than Finished or InProgress
        /// show a lock; a project in progress shows play when selected, pause when it has progress,
        /// otherwise a beaker.
        /// </summary>
        public static string GetResearchProjectStateIconID(ResearchProjectModel model, ushort selectedID)
        {
            if(model == null)
            {
                return "icons_common/lock";
            }
            else if(model.State == ResearchProjectModel.ProjectState.Finished)
            {
                return "icons_common/checkmark";
            }
            else if(model.State == ResearchProjectModel.ProjectState.InProgress)
            {
                if(selectedID == model.Project.ID)
                {
                    return "icons_common/play";
                }
                else if(model.TotalProgress > 0)
                {
                    return "icons_common/pause";
                }
                else
                {
                    return "icons_common/beaker";
                }
            }
            else
            {
                return "icons_common/lock";
            }
           
        }
    }
}
