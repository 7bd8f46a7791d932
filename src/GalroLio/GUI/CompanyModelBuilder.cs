/*
 * Reads a company flatbuffer and a net-worth flatbuffer and combines them with branding assets
 * into an immutable CompanyModel for the GUI. The builder indexes the session's logo, shape and
 * color arrays with the numbers stored in the company state, so those numbers must lie inside the
 * arrays or the lookup throws. The model keeps the five net-worth parts separately and sums them
 * on request.
 */
using FlatBuffers;
using UnityEngine;

namespace GalroLio.GUI
{
    public class CompanyModel : IIDOwner
    {
        public readonly uint ID;
        public readonly string Name;
        public readonly Sprite Logo;
        public readonly Color LogoColor;
        public readonly Sprite Shape;
        public readonly Color ShapeColor;
        // Net Worth Info
        public readonly float AccountBalanceWorth;
        public readonly float MaterialAssetsWorth;
        public readonly float ProductStorageWorth;
        public readonly float MachineAssetsWorth;
        public readonly float ResearchWorth;

        public CompanyModel(uint id, string name, Sprite logo, Color logoColor, Sprite shape, Color shapeColor, float accountBalanceWorth, float materialAssetsWorth, float productStorageWorth, float machineAssetsWorth, float researchWorth)
        {
            ID = id;
            Name = name;
            Logo = logo;
            LogoColor = logoColor;
            Shape = shape;
            ShapeColor = shapeColor;

            AccountBalanceWorth = accountBalanceWorth;
            MaterialAssetsWorth = materialAssetsWorth;
            ProductStorageWorth = productStorageWorth;
            MachineAssetsWorth = machineAssetsWorth;
            ResearchWorth = researchWorth;
        }

        /// <summary>
        /// Recomputed on each read as the sum of the five parts: balance 100, materials 20,
        /// products 30, machines 50 and research 0 give 200.
        /// </summary>
        public float CompanyNetWorth
        {
            get
            {
                return AccountBalanceWorth + MaterialAssetsWorth + ProductStorageWorth + MachineAssetsWorth + ResearchWorth;
            }
        }

        /// <summary>
        /// Explicit implementation, so GetID is reachable only through an IIDOwner reference.
        /// </summary>
        uint IIDOwner.GetID()
        {
            return ID;
        }
    }

    public static class CompanyModelBuilder
    {
        public static CompanyModel CreateCompanyModel(uint companyID, ByteBuffer companyBuffer, ByteBuffer netWorthBuffer, SessionManager session)
        {
            BrandingAssetDB brands = session.AssetDB.BrandingAssets;
            var companyState = engineflats.CompanyState.GetRootAsCompanyState(companyBuffer);
            var netWorthState = engineflats.NetWorthState.GetRootAsNetWorthState(netWorthBuffer);

            // Logo color and background color share the BrandColors array, indexed by LogoColor
            // and LogoBGColor respectively.
            return new CompanyModel(companyID, companyState.Name, brands.BrandLogos[companyState.Logo], brands.BrandColors[companyState.LogoColor], brands.BrandShapes[companyState.LogoBGShape], brands.BrandColors[companyState.LogoBGColor],
                netWorthState.AccountBalanceWorth, netWorthState.MaterialAssetsWorth, netWorthState.ProductStorageWorth, netWorthState.MachineAssetsWorth, netWorthState.ResearchWorth);
        }
    }
}
