/*
 * Shows a blueprint's features and drawbacks in fixed pools of widgets. SetModel fills the slots
 * in order, first with the model's own entries and then, when _showAllFeaturesAndDrawbacks is set,
 * with its remaining entries, and hides any slot left over. Entries beyond the number of slots are
 * not shown. Initialize sets up every widget and is meant to run before SetModel, and Clear hides
 * all slots.
 */
using UnityEngine;

namespace GalroLio.GUI
{
    public class ProductFeaturesPanel : MonoBehaviour
    {
        [SerializeField] private bool _showAllFeaturesAndDrawbacks;
        [SerializeField] private FeatureWidget[] _features;
        [SerializeField] private FeatureWidget[] _drawbacks;

        public void Initialize()
        {
            for (int i = 0; i < _features.Length; i++)
            {
                _features[i].Initialize();
            }

            for (int i = 0; i < _drawbacks.Length; i++)
            {
                _drawbacks[i].Initialize();
            }
        }

        public void SetModel(BlueprintModel model)
        {
            for (int i = 0; i < _features.Length; i++)
            {
                // For example, five slots, two features and four remaining features with the flag
                // set give features in slots 0 to 1 and remaining entries 0 to 2 in slots 2 to 4.
                // Without the flag, slots 2 to 4 are hidden.
                if (i < model.Features.Length)
                {
                    _features[i].gameObject.SetActive(true);
                    _features[i].SetData(model.Features[i]);
                }
                else if (_showAllFeaturesAndDrawbacks && i < model.RemainingFeatures.Length + model.Features.Length)
                {
                    _features[i].gameObject.SetActive(true);
                    _features[i].SetData(model.RemainingFeatures[i - model.Features.Length]);
                }
                else
                {
                    _features[i].gameObject.SetActive(false);
                }
            }

            for (int i = 0; i < _drawbacks.Length; i++)
            {
                // Drawbacks follow the same slot rules as features, except that SetData gets true
                // as its second argument.
                if (i < model.Drawbacks.Length)
                {
                    _drawbacks[i].gameObject.SetActive(true);
                    _drawbacks[i].SetData(model.Drawbacks[i], true);
                }
                else if (_showAllFeaturesAndDrawbacks && i < model.RemainingDrawbacks.Length + model.Drawbacks.Length)
                {
                    _drawbacks[i].gameObject.SetActive(true);
                    _drawbacks[i].SetData(model.RemainingDrawbacks[i - model.Drawbacks.Length], true);
                }
                else
                {
                    _drawbacks[i].gameObject.SetActive(false);
                }
            }
        }

        public void Clear()
        {
            for (int i = 0; i < _features.Length; i++)
            {
                _features[i].gameObject.SetActive(false);
            }

            for (int i = 0; i < _drawbacks.Length; i++)
            {
                _drawbacks[i].gameObject.SetActive(false);
            }
        }
    }
}
