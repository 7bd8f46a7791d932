/*
 * Opens the companion panel at Start without a session, after loading a localization file.
 */
using GalroLio.GUI;
using UnityEngine;
using Utilities.Localization;

/// <summary>
/// Test script to quickly open the GoodCompanion.
/// </summary>
public class GoodCompanionTestInitializer : MonoBehaviour
{
    [SerializeField]
    private string LoadLanguageCode = "en";

    private void Start()
    {
        Localizer.Instance.CurrentLanguage = "en";
        // The file name uses LoadLanguageCode, so "en" loads galrolioBase_en.json from the
        // streaming assets.
        Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_" + LoadLanguageCode + ".json");
        GoodCompanionPanel companion = GetComponentInChildren<GoodCompanionPanel>();
        // With a null session the panel sends no pause messages.
        companion.Initialize(null);
        companion.OpenPanel();
    }
}
