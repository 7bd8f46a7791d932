/*
 * Holds the material, module and product type ids that a company can produce. It offers linear
 * membership checks and set operations that combine two models into a new one.
 */
using System.Linq;

namespace GalroLio.GUI
{
    public class ProductPossibilitiesModel
    {
        public readonly ushort[] Materials;
        public readonly ushort[] Modules;
        public readonly ushort[] ProductTypes;

        public ProductPossibilitiesModel(ushort[] materials, ushort[] modules, ushort[] productTypes)
        {
            Materials = materials;
            Modules = modules;
            ProductTypes = productTypes;
        }

        /// <summary>
        /// Linear scan in which the uint argument is compared with each ushort entry, so ids above
        /// 65535 never match.
        /// </summary>
        public bool MaterialAvailable(uint materialID)
        {
            for (int i = 0; i < this.Materials.Length; i++)
            {
                if (this.Materials[i] == materialID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan as MaterialAvailable, applied to the module ids.
        /// </summary>
        public bool ModuleAvailable(uint moduleID)
        {
            for (int i = 0; i < this.Modules.Length; i++)
            {
                if (this.Modules[i] == moduleID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Same scan, applied to the product type ids.
        /// </summary>
        public bool ProductTypeAvailable(uint productTypeID)
        {
            for (int i = 0; i < this.ProductTypes.Length; i++)
            {
                if (this.ProductTypes[i] == productTypeID)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// LINQ Union keeps each id once, in first-seen order, so duplicates within either input
        /// collapse. Neither model is changed; a new one is returned.
        /// </summary>
        public ProductPossibilitiesModel Union(ProductPossibilitiesModel other)
        {
            return new ProductPossibilitiesModel(this.Materials.Union(other.Materials).ToArray(),
              this.Modules.Union(other.Modules).ToArray(),
              this.ProductTypes.Union(other.ProductTypes).ToArray());
        }

        /// <summary>
        /// Intersect keeps only ids present in both models, once each, in this model's order.
        /// </summary>
        public ProductPossibilitiesModel Intersect(ProductPossibilitiesModel other)
        {
            return new ProductPossibilitiesModel(this.Materials.Intersect(other.Materials).ToArray(),
              this.Modules.Intersect(other.Modules).ToArray(),
              this.ProductTypes.Intersect(other.ProductTypes).ToArray());
        }
    }
}
