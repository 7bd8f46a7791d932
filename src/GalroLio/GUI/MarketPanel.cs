/*
 * Runs the market screen: a horizontally scrolled list of markets ordered by tier, an overview of
 * the selected market, and the player's products for that market with an overview of the chosen
 * product. Initialize must run first; it stores the control interface and game database, builds
 * both pooled lists with their selection objects, and adds a discovery row that tracks progress
 * toward the next product type. Backend callbacks keep the rows current. Choosing a market
 * rebuilds the product list and selects its first product.
 */
using DG.Tweening;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.Utilities;
using UnityEngine;
using Utilities.Localization;

namespace GalroLio.GUI
{
    [GUIElement(Type = ElementType.Panel)]
    public class MarketPanel : GUIPanel
    {
        //Market Selection
        [Header("Market Selection")]
        [SerializeField]
        private RectTransform _marketSelectionContentRect;
        [SerializeField]
        private MarketSelectionItem _marketItemPrefab;

        private GUIList<MarketSelectionItem> _marketList;
        private GUISelection<MarketSelectionItem> _marketSelection;

        //Middle Section
        [Header("Market Overview")]
        [SerializeField]
        private MarketPanel_MarketOverview _marketOverview;

        //Product Selection
        [Header("Product Selection")]
        [SerializeField]
        private RectTransform _productSelectionContentRect;
        [SerializeField]
        private ProductSelectionItem _productSelectionItemPrefab;
        [SerializeField]
        private MarketPanel_ProductOverview _productOverview;
        [SerializeField]
        private GameObject _productSection;

        private GUIList<ProductSelectionItem> _productList;
        private GUISelection<ProductSelectionItem> _productSelection;

        //Product Selection
        [Header("Product Selection")]
        [SerializeField]
        private RectTransform _competingProductContentRect;
        [SerializeField]
        private CompetingProductListItem _competingProductItemPrefab;

        private const float MARKET_SELECTION_SCROLL_DURATION = 0.4f;

        //The control interface
        private IControl _control;

        private MarketSelectionItem _discoveryItem;
        private GameDB _gameDB;

        /// <summary>
        /// The title text comes from the localizer under the TITLE_Market key.
        /// </summary>
        public override string GetPanelName()
        {
            return Localizer.Instance["TITLE_Market"];
        }

        public void Initialize(IControl control, GameDB gameDB)
        {
            _control = control;
            _gameDB = gameDB;

            _marketOverview.Initialize(_control);

            // Resets the scroll position, which OnMarketSelectionChanged later tweens toward the
            // selected row.
            _marketSelectionContentRect.localPosition = Vector2.zero;

            _productOverview.Initialize(_control);

            _marketList = new GUIList<MarketSelectionItem>(
                _marketSelectionContentRect,
                Lifetime.Pooled(
                    _marketItemPrefab,
                    ((MarketSelectionItem i) =>
                    {
                        i.Initialize();
                    })
                )
            );

            // Tier 255 makes the discovery row sort after markets of lower tier in
            // UpdateMarketListLayout. It is never registered with _marketSelection, so it takes no
            // part in market selection.
            var discoveryProductType = new ProductType();
            discoveryProductType.MarketTier = 255;
            _discoveryItem = _marketList.Add();
            _discoveryItem.WithProductType(discoveryProductType).WithDiscoveryMode(true);

            _marketSelection = new GUISelection<MarketSelectionItem>();
            // The same handler reacts to selections made by the user and to selections made by
            // code, such as SetSelection.
            _marketSelection.SelectionChangedByUserInput += OnMarketSelectionChanged;
            _marketSelection.SelectionChanged += OnMarketSelectionChanged;

            _productList = new GUIList<ProductSelectionItem>(
                _productSelectionContentRect,
                Lifetime.Pooled(
                    _productSelectionItemPrefab,
                    (ProductSelectionItem i) =>
                    { i.Initialize(); }
                )
            );

            _productSelection = new GUISelection<ProductSelectionItem>();
            _productSelection.SelectionChangedByUserInput += OnProductSelectionChanged;
            _productSelection.SelectionChanged += OnProductSelectionChanged;

            _productOverview.Initialize(_control);
        }

        public override void DoUpdate()
        {
            _marketOverview.DoUpdate();
        }

        /// <summary>
        /// Skips the discovery row, whose product type is the next one to discover rather than a
        /// listed market.
        /// </summary>
        private bool MarketListContainsItemWithID(uint id)
        {
            for (int i = 0; i < _marketList.Count; i++)
            {
                if (_marketList[i] != _discoveryItem && _marketList[i].ProductType.ID == id)
                {
                    return true;
                }
            }
            return false;
        }

        private bool ProductListContainsItemWithID(uint id)
        {
            for (int i = 0; i < _productList.Count; i++)
            {
                if (_productList[i].CustomID == id)
                {
                    return true;
                }
            }
            return false;
        }

        public void SelectFirstMarketIfNoneSelected()
        {
            // After UpdateMarketListLayout the list is ordered by tier, so this picks the
            // lowest-tier row.
            if (_marketSelection.Current == null && _marketList.Count > 0) _marketSelection.SetSelection(_marketList[0]);
        }

        public void OnMarketUpdated(ModelContainer<ProductMarketModel> modelContainer, ProductMarketModel model)
        {
            MarketSelectionItem item = FindMarketSelectionWithID(model.ID);
            if (item != null)
            {
                // The phase is shown one-based: a model phase of 0 displays as the localized phase
                // word followed by 1.
                item.WithPhase($"{Localizer.Instance["G_Phase"]} {(model.Phase + 1).ToString()}");

                // Only the selected market's overview is refreshed; other rows just get the new
                // phase text.
                if (_marketSelection.Current == item)
                {
                    _marketOverview.SetMarket(_control.GetProductTypeWithID(_marketSelection.Current.ProductType.ID));
                }
            }
        }

        public void OnMarketAdded(ModelContainer<ProductMarketModel> modelContainer, ProductMarketModel model)
        {
            // Duplicate IDs are ignored, but the layout is recomputed either way.
            if (!MarketListContainsItemWithID(model.ID))
            {
                MarketSelectionItem marketSelectionItem = _marketList.Add();
                marketSelectionItem
                    .WithFunctionIcon(model.ProductType.Icon)
                    .WithName(model.ProductType.Name)
                    .WithPhase($"{Localizer.Instance["G_Phase"]} {(model.Phase + 1).ToString()}")
                    .WithProductType(model.ProductType)
                    .WithConnectionLineVisibility(true, true)
                    .WithDiscoveryMode(false);

                _marketSelection.Register(marketSelectionItem);
            }

            UpdateMarketListLayout();
        }

        public void OnMarketDiscoveryUpdated(engineflats.MarketDiscoveryState discoveryFlat)
        {
            var nextProductType = _gameDB.ProductTypes.Find(discoveryFlat.NextProduct);
            // The discovery row is hidden when the next product type needs no discovery points.
            _discoveryItem.gameObject.SetActive(nextProductType.RequiredDiscoveryPoints > 0);
            _discoveryItem.WithProductType(nextProductType);
            _discoveryItem.WithDiscoveryProgress(discoveryFlat.DiscoveryPoints, nextProductType.RequiredDiscoveryPoints);

            UpdateMarketListLayout();
        }

        private void UpdateMarketListLayout()
        {
            // Sorts ascending by MarketTier, so the discovery row at tier 255 normally ends up
            // last.
            _marketList.Sort((MarketSelectionItem item1, MarketSelectionItem item2) => {
                return item1.ProductType.MarketTier.CompareTo(item2.ProductType.MarketTier);
            });

            for (int i = 0; i < _marketList.Count; i++)
            {
                // Branches are checked in order, so index 0 wins over the second-to-last case.
                // With four rows (three markets and the discovery row) the flags are: row 0
                // false/true, row 1 true/true, row 2 true plus the discovery row's visibility, and
                // row 3 true/false. With two rows, row 0 gets false/false and row 1 gets
                // true/false.
                if (i == 0)
                {
                    _marketList[i].WithConnectionLineVisibility(false, _marketList.Count <= 2 ? false : true);
                }
                else if (i == _marketList.Count - 2)
                {
                    // The second flag follows the discovery row's visibility, because the row
                    // after this one is normally that discovery row.
                    _marketList[i].WithConnectionLineVisibility(_marketList.Count <= 1 ? false : true, _discoveryItem.gameObject.activeSelf);
                }
                else if (i == _marketList.Count - 1)
                {
                    _marketList[i].WithConnectionLineVisibility(_marketList.Count <= 0 ? false : true, false);
                }
                else
                {
                    _marketList[i].WithConnectionLineVisibility(true, true);
                }
            }
        }

        public void OnPlayerProductAdded(ushort productTypeID, ModelContainer<BlueprintModel> modelContainer, BlueprintModel model)
        {
            // A new product is listed only while its market is the selected one and its ID is not
            // already in the list. Other products appear when their market is selected and the
            // list is rebuilt.
            if(_marketSelection.Current != null && _marketSelection.Current.ProductType.ID == productTypeID && !ProductListContainsItemWithID(model.ID))
            {
                var productSelectionItem = _productList.Add();
                {
                    productSelectionItem.WithID(model.ID)
                            .WithProductIcon(model.Icon)
                            .WithFunctionIcon(model.Type.Icon)
                            .WithText(model.Name);
                }

                _productSelection.Register(productSelectionItem);
            }
            return;
        }

        public void OnPlayerProductUpdated(ushort productTypeID, ModelContainer<BlueprintModel> modelContainer, BlueprintModel model)
        {
            var productSelectionItem = FindProductSelectionWithID(model.ID);
            if (productSelectionItem != null)
            {
                {
                    productSelectionItem.WithText(model.Name)
                    .WithFunctionIcon(model.Type.Icon)
                    .WithProductIcon(model.Icon);
                }

                // Refreshes the product overview only if the changed product is the one being
                // shown.
                if (_productSelection.Current == productSelectionItem)
                {
                    _productOverview.SetCurrentProduct(model);
                }
            }
            return;
        }

        public void OnPlayerProductRemoved(ushort productTypeID, ModelContainer<BlueprintModel> modelContainer, BlueprintModel model)
        {
            var productSelectionItem = FindProductSelectionWithID(model.ID);
            if (productSelectionItem != null)
            {
                // The row is unregistered from the selection before it is taken out of the list.
                _productSelection.Unregister(productSelectionItem);
                _productList.Remove(productSelectionItem);
            }
        }

        /// <summary>
        /// Day ticks reach the market overview only while it is active; week ticks always go to the
        /// product overview.
        /// </summary>
        public void OnDayPassed(uint day) { if (_marketOverview.gameObject.activeSelf) _marketOverview.OnDayPassed(day); }

        public void OnWeekPassed(int week) { _productOverview.OnWeekPassed(); }

        private void OnMarketSelectionChanged(MarketSelectionItem oldSelection, MarketSelectionItem newSelection)
        {
            // A null selection clears the overview and leaves the scroll position and product list
            // unchanged.
            if (newSelection == null)
            {
                _marketOverview.ClearPanelContents();
                return;
            }

            _marketOverview.SetMarket(_control.GetProductTypeWithID(newSelection.ProductType.ID));

            // The scroll is scheduled for the next frame and reads the row's local x at that
            // point. Moving the content to minus that x brings the row to the content's origin;
            // for example, a row at x = 300 moves the content to -300 over 0.4 seconds.
            GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(delegate ()
            {
                // Stops any earlier scroll tween so that rapid selections do not compete.
                _marketSelectionContentRect.DOKill();
                _marketSelectionContentRect.DOLocalMoveX(-newSelection.transform.localPosition.x, MARKET_SELECTION_SCROLL_DURATION);
            });

            UpdateProductSelection(newSelection.ProductType.ID);
        }

        private void OnProductSelectionChanged(ProductSelectionItem oldSelection, ProductSelectionItem newSelection)
        {
            // With no selection, the overview receives null instead of a blueprint.
            if (newSelection == null)
            {
                _productOverview.SetCurrentProduct(null);
                return;
            }

            // The row stores only the blueprint ID; the full model is fetched from the control
            // interface.
            var blueprint = _control.GetBlueprint(newSelection.CustomID);
            _productOverview.SetCurrentProduct(blueprint);
        }

        private void UpdateProductSelection(ushort productType)
        {
            // Existing rows are unregistered first so the selection keeps no references to the
            // rows that Clear removes.
            _productSelection.UnregisterAllInList(_productList);
            _productList.Clear();

            BlueprintModel[] productList = _control.GetAllBlueprintsWithProductID(productType);
            for (int i = 0; i < productList.Length; i++)
            {
                var productSelectionItem = _productList.Add();
                {
                    productSelectionItem.WithID(productList[i].ID)
                            .WithProductIcon(productList[i].Icon)
                            .WithFunctionIcon(productList[i].Type.Icon)
                            .WithText(productList[i].Name);
                }

                _productSelection.Register(productSelectionItem);
            }

            // An empty result hides the product section; otherwise the first product becomes the
            // selection.
            if (_productList.Count > 0)
            {
                _productSection.SetActive(true);
                _productSelection.SetSelection(_productList[0]);
            }
            else _productSection.SetActive(false);
        }

        /// <summary>
        /// Linear search that returns the first matching market row, or null. Like
        /// MarketListContainsItemWithID, it skips the discovery row.
        /// </summary>
        private MarketSelectionItem FindMarketSelectionWithID(uint id)
        {
            for (int i = 0; i < _marketList.Count; i++)
            {
                if (_marketList[i] != _discoveryItem && _marketList[i].ProductType.ID == id)
                {
                    return _marketList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Linear search by each row's custom ID; returns null when no row matches.
        /// </summary>
        private ProductSelectionItem FindProductSelectionWithID(uint id)
        {
            for (int i = 0; i < _productList.Count; i++)
            {
                if (_productList[i].CustomID == id)
                {
                    return _productList[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Backend access handed to this panel and to both overview sections. The Request methods
        /// take an HttpRequestManager.Receiver.
        /// </summary>
        public interface IControl
        {
            BlueprintModel GetBlueprint(uint id);

            int GetCurrentWeek();
            uint GetCurrentDay();

            void SetProductDiscount(uint blueprintID, int discount);

            uint GetMarketSegmentIdForProductType(uint productTypeID);
            BlueprintModel[] GetAllBlueprintsWithProductID(ushort productTypeID);
            BlueprintModel[] GetAllBlueprintsFromCompnay(uint companyID);
            ProductMarketModel GetMarketModelForProductType(ushort productTypeID);
            ProductType GetProductTypeWithID(ushort id);
            CompanyModel GetCompanyModel(uint companyID);

            void RequestProductGraph(HttpRequestManager.Receiver receiver, uint blueprintID);
            void RequestProductWeekGraph(HttpRequestManager.Receiver receiver, uint blueprintID);
            void RequestProductMonth(HttpRequestManager.Receiver receiver, uint blueprintID, int month);
            void RequestFunctionShares(HttpRequestManager.Receiver receiver, uint functionID);
            void RequestFunctionMonth(HttpRequestManager.Receiver receiver, uint functionID, int month);
            void RequestMarketDemand(HttpRequestManager.Receiver receiver, uint marketSegmentID);
        }
    }
}
