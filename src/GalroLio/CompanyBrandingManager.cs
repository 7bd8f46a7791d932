/*
 * Renders the local player's company logo into a texture from the synchronized company state and
 * pushes it to every registered branding object. Initialize registers the manager with the
 * session, subscribes to company state updates, clones the logo creator widget, and renders from
 * the current company state once player data is available. The static BrandingObjects list is
 * filled by CompanyBrandingObject instances themselves. OnSessionEnded destroys the cloned
 * creator.
 */
using FlatBuffers;
using engineflats;
using System;
using UnityEngine;
using System.Collections.Generic;

namespace GalroLio
{
    public class CompanyBrandingManager : SessionManager.ISessionLifetime
    {
        /// <summary>
        /// Static and shared by all manager instances; each newly rendered logo is applied to every
        /// entry present at that moment.
        /// </summary>
        public static List<CompanyBrandingObject> BrandingObjects = new List<CompanyBrandingObject>();

        public Texture2D CompanyLogo;

        GUI.CompanyLogoCreator _logoCreator;
        SessionManager _session;

        public void Initialize(SessionManager session)
        {
            InitializeSessionLifetime(session);
            _session = session;
            _session.StateSync.RegisterStateUpdateCallback(StateType.Company, CompanyStateUpdated);

            // Works on a clone of the first CompanyLogoCreator widget, which is the object
            // destroyed in OnSessionEnded.
            _logoCreator = UnityEngine.Object.Instantiate<GUI.CompanyLogoCreator>(_session.GUIElements.Widgets.Get<GUI.CompanyLogoCreator>(0));

            _session.PlayerData.WhenAvailable((player) =>
            {
                var companyStateBuffer = _session.StateSync.GetStateOfObject(player.CompanyID, StateType.Company);
                CompanyStateUpdated(player.CompanyID, companyStateBuffer);
            });
        }

        void CompanyStateUpdated(uint id, ByteBuffer buffer)
        {
            // Updates for other companies are dropped, as are updates arriving before the player
            // exists.
            if (_session.Player == null || _session.Player.CompanyID != id)
                return;

            var companyState = CompanyState.GetRootAsCompanyState(buffer);
            RenderLogo(companyState);
        }

        void RenderLogo(CompanyState company)
        {
            BrandingAssetDB brandingAssets = _session.AssetDB.BrandingAssets;

            // The company's color, logo and shape values index directly into the asset DB
            // collections, so they must lie within those collections' ranges.
            CompanyLogo = _logoCreator.RenderLogo(
                company.Name,
                brandingAssets.BrandColors[company.TextColor],
                brandingAssets.BrandLogos[company.Logo],
                brandingAssets.BrandColors[company.LogoColor],
                brandingAssets.BrandShapes[company.LogoBGShape],
                brandingAssets.BrandColors[company.LogoBGColor]);

            foreach (var brandObject in CompanyBrandingManager.BrandingObjects)
            {
                brandObject.SetBrandTexture(CompanyLogo);
            }
        }

        public void InitializeSessionLifetime(SessionManager session)
        {
            session.RegisterAtSession(this);
        }

        public void OnSessionEnded()
        {
            if (_logoCreator != null)
                UnityEngine.Object.Destroy(_logoCreator.gameObject);
        }
    }
}
