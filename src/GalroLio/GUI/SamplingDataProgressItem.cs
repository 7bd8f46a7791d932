/*
 * Defines a composed UI item with an icon, a progress bar with text, and a static tooltip,
 * exposing each setter as a public delegate field. Initialize binds those delegates to the
 * serialized components and must run before any With delegate is called, because until then the
 * fields are unassigned.
 */
using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{

    public class SamplingDataProgressItem : ItemComposition
    {
        [SerializeField]
        private ItemImageComponent _icon;
        public ItemImageComponent.SetSprite<SamplingDataProgressItem> WithIcon;
        public ItemImageComponent.SetColor<SamplingDataProgressItem> WithIconColor;

        [SerializeField]
        private ItemProgressComponent _progress;
        public ItemProgressComponent.SetProgress<SamplingDataProgressItem> WithProgress;
        public ItemProgressComponent.SetText<SamplingDataProgressItem> WithText;

        [SerializeField]
        private ItemStaticTooltipComponent _tooltip;
        public ItemStaticTooltipComponent.SetText<SamplingDataProgressItem> WithTooltip;

        public override void Initialize()
        {
            ItemImageComponent.DelegateConnections(this, _icon)
                .ConnectWithSpriteDelegate(ref WithIcon)
                .ConnectWithColorDelegate(ref WithIconColor);
            ItemProgressComponent.DelegateConnections(this, _progress)
                .ConnectWithProgressDelegate(ref WithProgress)
                .ConnectWithTextDelegate(ref WithText);
            ItemStaticTooltipComponent.DelegateConnections(this, _tooltip)
                .ConnectWithTooltipDelegate(ref WithTooltip);
        }

    }
}
