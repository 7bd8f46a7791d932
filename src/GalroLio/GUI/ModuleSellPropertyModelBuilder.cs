/*
 * Converts a flat ModuleSellProperty into a model by finding its module id in the game database
 * and keeping the price unchanged.
 */
using engineflats;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    public static class ModuleSellPropertyModelBuilder
    {
        public static ModuleSellPropertyModel CreateModuleSellPropertyModel(engineflats.ModuleSellProperty property,GalroLio.Assets.GameDB gameDB)
        {
            return new ModuleSellPropertyModel(gameDB.Modules.Find(property.ModuleID), property.Price);
        }
    }
}
