using GalroLio.Assets;
using GalroLio.Utilities;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    /// <summary>
    /// The selected blueprint's price and the materials one product is made of, with what they cost
    /// to buy.
    /// </summary>
    public class BlueprintPriceAndMaterials : MonoBehaviour
    {
        [SerializeField] private TMP_Text _price = default;
        [SerializeField] private TMP_Text _materialCost = default;
        [SerializeField] private RectTransform _materialsContent = default;
        [SerializeField] private DefaultListItem _materialItemPrefab = default;

        private GameDB _gameDB;
        private GUIList<DefaultListItem> _materials;

        /// <summary>
        /// Must run before SetBlueprintModel or Clear, which use the list created here.
        /// </summary>
        public void Initialize(GameDB gameDB)
        {
            _gameDB = gameDB;
            _materials = new GUIList<DefaultListItem>(
                _materialsContent,
                Lifetime.Pooled(_materialItemPrefab, item => item.Initialize()));
            Clear();
        }

        public void SetBlueprintModel(BlueprintModel model)
        {
            _materials.Clear();
            int cost = 0;
            for (int i = 0; i < model.Parts.Length; i++)
            {
                var material = _gameDB.Materials.Find(model.Parts[i].Material.ID);
                uint amount = model.Parts[i].Amount;
                _materials.Add()
                    .WithCustomID(material.ID)
                    .WithIcon(material.Icon)
                    .WithText($"{amount}x {material.Name}");
                // The stack price is spread over the stack, e.g. 40 for a stack of 8 is 5 a piece.
                cost += (int)(amount * material.StackBuyPrice / Mathf.Max(1, (int)material.StackSize));
            }

            _price.text = model.Price.ToMonetaryString();
            _materialCost.text = cost.ToMonetaryString();
        }

        public void Clear()
        {
            _materials.Clear();
            _price.text = string.Empty;
            _materialCost.text = string.Empty;
        }
    }
}
