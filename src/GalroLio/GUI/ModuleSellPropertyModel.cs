/*
 * Pairs a module asset with a sell price and reports the module's ID as its own, so containers
 * look entries up by module.
 */
using FlatBuffers;
using GalroLio.Assets;

namespace GalroLio.GUI
{
    public class ModuleSellPropertyModel : IIDOwner
    {
        public readonly Assets.Module Module;
        public readonly float Price;

        public ModuleSellPropertyModel(GalroLio.Assets.Module module, float price)
        {
            this.Module = module;
            this.Price = price;
        }

        uint IIDOwner.GetID()
        {
            return this.Module.ID;
        }
    }
}
