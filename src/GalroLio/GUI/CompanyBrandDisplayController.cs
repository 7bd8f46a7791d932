/*
 * Keeps one company's brand display in step with that company's synced state. The constructor
 * subscribes to company updates and, if the state already exists, draws it at once. Each later
 * update for this company draws the brand again from the indices the state holds.
 */
using engineflats;
using FlatBuffers;

namespace GalroLio.GUI
{
    /// <summary>
    /// Shows a company's brand as its company state holds it, and again whenever that state changes.
    /// </summary>
    public class CompanyBrandDisplayController
    {
        private readonly BrandingAssetDB _brands;
        private readonly uint _companyId;
        private readonly CompanyBrandDisplay _display;

        public CompanyBrandDisplayController(StateSynchronizer stateSync, BrandingAssetDB brands, uint companyId, CompanyBrandDisplay display)
        {
            _brands = brands;
            _companyId = companyId;
            _display = display;

            // The callback is called for the updates of every company, not only this one.
            stateSync.RegisterStateUpdateCallback(StateType.Company, OnCompanyUpdate);

            ByteBuffer company;
            if (stateSync.TryGetStateOfObject(companyId, StateType.Company, out company))
            {
                OnCompanyUpdate(companyId, company);
            }
        }

        private void OnCompanyUpdate(uint entity, ByteBuffer buffer)
        {
            // Updates of other companies arrive here too and are ignored.
            if (entity != _companyId)
            {
                return;
            }

            CompanyState company = CompanyState.GetRootAsCompanyState(buffer);
            // The state's fields are indices into the branding asset arrays. Logo colour and
            // background colour are both looked up in BrandColors.
            _display.SetCompanyBrand(
                _brands.BrandLogos[company.Logo],
                _brands.BrandColors[company.LogoColor],
                _brands.BrandShapes[company.LogoBGShape],
                _brands.BrandColors[company.LogoBGColor]);
        }
    }
}
