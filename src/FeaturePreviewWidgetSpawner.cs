/*
 * Creates the preview widget as a child of this object on first access to Widget, then reuses it;
 * a destroyed instance compares equal to null, so it is recreated.
 */
using GalroLio.GUI;
using UnityEngine;

public class FeaturePreviewWidgetSpawner : MonoBehaviour
{
    [SerializeField] private FeaturePreviewWidget _widgetPrefab;

    FeaturePreviewWidget widget;

    public FeaturePreviewWidget Widget
    {
        get
        {
			if (widget == null)
			{
				widget = Instantiate(_widgetPrefab, transform, false);
			}
            return widget;
        }
    }
}
