/*
 * Builds one row of a competing-product list through chained calls, each of which returns the row
 * itself. Initialize assigns the public delegate fields by binding them to their serialized text
 * and image components and to the data component, so it has to run before any With... delegate is
 * called. Rating, grade, company logo and the producing marker have no delegates. They are set by
 * the plain methods below, which call their widgets directly.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

namespace GalroLio.GUI
{
    public class CompetingProductListItem : ItemComposition
    {
        [SerializeField] ItemImageComponent _productImage;
        public ItemImageComponent.SetSprite<CompetingProductListItem> WithProductImage;
        [SerializeField] ItemTextComponent _productName;
        public ItemTextComponent.SetText<CompetingProductListItem> WithProductName;
        [SerializeField] ItemTextComponent _companyName;
        [SerializeField] CompanyBrandDisplay _companyLogo;
        public ItemTextComponent.SetText<CompetingProductListItem> WithCompanyName;
        [SerializeField] ItemTextComponent _price;
        public ItemTextComponent.SetText<CompetingProductListItem> WithPrice;
        [SerializeField] MarketRatingWidget _rating;
        [SerializeField] GradeWidget _grade;
        [SerializeField] ItemTextComponent _marketShare;
        [SerializeField] Image _isProducingImage;
        public ItemTextComponent.SetText<CompetingProductListItem> WithMarketShare;

        /// <summary>
        /// Created in code rather than assigned in the Inspector, so it already exists when
        /// Initialize binds WithCustomID to it.
        /// </summary>
        ItemDataComponent<uint> _customID = new ItemDataComponent<uint>();
        public ItemDataComponent<uint>.SetData<CompetingProductListItem> WithCustomID;

        /// <summary>
        /// Returns the value WithCustomID last stored, or zero if nothing was stored.
        /// </summary>
        public uint CustomID { get { return _customID.Value; } }

        public override void Initialize()
        {
            ItemImageComponent.DelegateConnections<CompetingProductListItem>(this, _productImage)
                .ConnectWithSpriteDelegate(ref WithProductImage);
            ItemTextComponent.DelegateConnections<CompetingProductListItem>(this, _productName)
                .ConnectWithTextDelegate(ref WithProductName);
            ItemTextComponent.DelegateConnections<CompetingProductListItem>(this, _companyName)
                .ConnectWithTextDelegate(ref WithCompanyName);
            ItemTextComponent.DelegateConnections<CompetingProductListItem>(this, _price)
                .ConnectWithTextDelegate(ref WithPrice);
            ItemTextComponent.DelegateConnections<CompetingProductListItem>(this, _marketShare)
                .ConnectWithTextDelegate(ref WithMarketShare);
            ItemDataComponent<uint>.DelegateConnections<CompetingProductListItem>(this, _customID)
                .ConnectWithValueDelegate(ref WithCustomID);
        }

        /// <summary>
        /// Hands the rating to the rating widget and returns this row so calls chain, for example
        /// item.WithRating(3.5f).WithGrade(2f).
        /// </summary>
        public CompetingProductListItem WithRating(float rating)
        {
            _rating.SetRatingValue(rating, true);
            return this;
        }
        
        public CompetingProductListItem WithGrade(float grade)
        {
            _grade.SetGrade(grade);
            return this;
        }
        
        public CompetingProductListItem WithCompanyLogo(Sprite logo, Color logoColor, Sprite shape, Color shapeColor)
        {
            _companyLogo.SetCompanyBrand(logo, logoColor, shape, shapeColor);
            return this;
        }
        
        /// <summary>
        /// Toggles only the Image component, so the producing marker hides while its GameObject
        /// stays active.
        /// </summary>
        public CompetingProductListItem WithIsProducing(bool isProducing)
        {
            _isProducingImage.enabled = isProducing;
            return this;
        }
    }
}
