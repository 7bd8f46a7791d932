/*
 * Reads a company's production possibilities state from state sync. It wraps the three id arrays
 * of that state, for materials, modules and product types, in a ProductPossibilitiesModel.
 */
using FlatBuffers;

namespace GalroLio.GUI
{
    public static class ProductPossibilitiesModelBuilder
    {
        public static ProductPossibilitiesModel CreateProductPossibilitiesModel(uint companyID, StateSynchronizer stateSync)
        {
            var buffer = stateSync.GetStateOfObject(companyID, StateType.ProductionPossibilitiesStateType);
            var flatMessage = engineflats.ProductionPossibilitiesState.GetRootAsProductionPossibilitiesState(buffer);
            return new ProductPossibilitiesModel(flatMessage.GetPossibleMaterialTypesArray(), flatMessage.GetPossibleModuleTypesArray(), flatMessage.GetPossibleProductTypesArray());
        }
    }
}
