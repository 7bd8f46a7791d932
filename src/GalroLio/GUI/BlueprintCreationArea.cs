/*
 * Shows the product types the player can design, lets the user pick one and reports the choice
 * through the callbacks passed to Initialize. Initialize must run before the other methods,
 * because it creates the single-select selection object and wires the create and close buttons.
 * UpdateProductTypesAndFunctions rebuilds the list from a given array. User clicks reach
 * OnSelectionChanged, which fills the header with the chosen type's icon, name and description,
 * enables the create button and hands that type's market data to the overview panel. Activate
 * resets the header to a warning-colored "not set" prompt, and both buttons call Deactivate before
 * invoking their callbacks.
 */
using GalroLio.Assets;
using TMPro;
using Utilities.Localization;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class BlueprintCreationArea : MonoBehaviour
    {
        [Header( "Header" )]
        [SerializeField] private Image _formFactorIcon;
        [SerializeField] private TMP_Text _formFactorName;
        [SerializeField] private TMP_Text _formFactorDescription;


        [Header( "Lists and other stuff" )]
        [SerializeField] private GUIList _productTypeList;
        [SerializeField] private SelectableProductListItem _listItemPrefab;
        [SerializeField] private GUIButton _createButton;
        [SerializeField] private GUIButton _closeButton;

        [Header( "Overview Panel" )]
        [SerializeField] private BlueprintProductFunctionOverview _productTypeOverview;

        /// <summary>
        /// Used only to fetch market data for the selected product type.
        /// </summary>
        private BlueprintDesigner.IControl _control;
        /// <summary>
        /// Resolves the selected item's custom ID back to a ProductType for the header.
        /// </summary>
        private GameDB _gameDB;
        private GUISelection<SelectableProductListItem> _productTypeSelection;
        [SerializeField] private UITheme _theme;
        

        public void Initialize( BlueprintDesigner.IControl control, GameDB gameDB,
            System.Action<ushort> onCreateBlueprint, System.Action<bool> onClose )
        {
            this._control = control;
            this._gameDB = gameDB;


            _productTypeList.Initialize();
            // One item at a time, left click only; OnSelectionChanged is subscribed to the
            // user-input change event.
            _productTypeSelection = new GUISelection<SelectableProductListItem>( allowMultiSelect: false, rightClickSelection: false );
            _productTypeSelection.SelectionChangedByUserInput += OnSelectionChanged;


            _createButton.interactable = false;
            _createButton.OnClick.AddListener( () =>
            {
                // A null selection or a custom ID of 0 counts as no product type, so the click
                // does nothing and the area stays open.
                if ( _productTypeSelection.Current == null ||
                     _productTypeSelection.Current.CustomID == 0 )
                {
                    return;
                }

                // The area hides itself first, then the owner requests the blueprint, and
                // onClose(true) lets the owner restore its own views.
                Deactivate();
                onCreateBlueprint( ( ushort )_productTypeSelection.Current.CustomID );
                onClose( true );
            } );


            _closeButton.OnClick.AddListener( () =>
            {
                Deactivate();
                onClose( true );
            } );

            _productTypeOverview.Initialize();
            _productTypeOverview.gameObject.SetActive( false );
        }


        public void Activate()
        {
            gameObject.SetActive( true );


            // Each opening starts without a confirmed choice, so creation stays blocked until the
            // user selects a type.
            _createButton.interactable = false;

            _productTypeOverview.gameObject.SetActive( true );

            _formFactorName.color = _theme.Warning;
            _formFactorDescription.color = _theme.Warning;

            _formFactorName.text = Localizer.Instance[ "LBL_not_set" ];
            _formFactorDescription.text = $"<sprite=\"icons_common\" name=\"warning_yellow\" color=#FFFFFF> {Localizer.Instance[ "BD_SelectType" ]}";
        }


        public void Deactivate()
        {
            gameObject.SetActive( false );
            _productTypeOverview.gameObject.SetActive( false );
        }

        public void UpdateProductTypesAndFunctions( ProductType[] productTypes )
        {
            // Old items are unregistered before Clear removes them, so the selection stops
            // tracking them. The create button is disabled because an earlier pick no longer
            // applies to the rebuilt list.
            _productTypeSelection.UnregisterAllInList( _productTypeList );
            _createButton.interactable = false;

            // Clear returns the scroll position, which is restored after the rebuild and sort so a
            // refresh does not jump the view.
            ListScrollInfo scrollpos = _productTypeList.Clear();
            for ( var i = 0; i < productTypes.Length; i++ )
            {
                SelectableProductListItem item = _productTypeList.AddNew( _listItemPrefab, productTypes[i].Name );
                item.Initialize();

                // The product type ID is stored as the item's custom ID; the create button and
                // OnSelectionChanged read it back as a ushort.
                item.WithCustomID( productTypes[i].ID )
                    .WithImage( productTypes[i].Icon )
                    .WithCustomText( productTypes[i].Name )
                    .WithLabel( productTypes[i].Name )
                    .WithTooltip( AssetUtility.GetProductTypeTooltip( productTypes[i] ) );

                _productTypeSelection.Register( item );
            }

            // Items are sorted by their Unity object name, so the input order of productTypes is
            // not kept.
            _productTypeList.Sort( ( item ) => item.name );
            _productTypeList.RestoreScrollPos( scrollpos );
        }

        private void OnSelectionChanged( SelectableProductListItem oldSelection, SelectableProductListItem newSelection )
        {
            // The button and the overview panel follow whether anything is selected; a deselection
            // puts the header back into the same warning state that Activate sets.
            _createButton.interactable = _productTypeSelection.Current != null;


            _productTypeOverview.gameObject.SetActive( _productTypeSelection.Current != null );

            if ( _productTypeSelection.Current != null )
            {
                ProductType selectedType = _gameDB.ProductTypes.Find((ushort)_productTypeSelection.Current.CustomID);
                _formFactorIcon.sprite = selectedType.Icon;
                _formFactorName.text = selectedType.Name;
                _formFactorDescription.text = selectedType.Description;

                _formFactorName.color = _theme.White;
                _formFactorDescription.color = _theme.White;
                
                // Market data comes from the controller, keyed by the type's ID.
                var marketData = _control.GetMarketDataForProductType(selectedType.ID);
                _productTypeOverview.SetMarketData(marketData);
            }
            else
            {
                _formFactorIcon.sprite = _gameDB.ProductTypes.DefaultValue.Icon;
                _formFactorName.text = Localizer.Instance[ "LBL_not_set" ];
                _formFactorDescription.text = $"<sprite=\"icons_common\" name=\"warning_yellow\" color=#FFFFFF> {Localizer.Instance[ "BD_SelectType" ]}";

                _formFactorName.color = _theme.Warning;
                _formFactorDescription.color = _theme.Warning;
            }
        }
    }
}
