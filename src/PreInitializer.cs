/*
 * Startup component that initializes the native platform in Awake. On success it picks the UI
 * language from the platform's language code and loads that language's localization file. If
 * platform initialization fails, it shows the assigned error object and returns, leaving
 * PlatformInitialized false and no language loaded. PlatformInitialized becomes true only after
 * both steps complete.
 */
using UnityEngine;

[ScriptOrder(-5000)]
public class PreInitializer : MonoBehaviour
{
	public bool PlatformInitialized
	{
		get
		{
			return _initialized;
		}
	}

	private void Awake()
	{
		bool platformInitialized = DLLInterface.InitializePlatform();
		if (!platformInitialized)
		{
			// PlatformErrorMessage is assigned through the serialized field and must be set, since
			// it is dereferenced on this failure path.
			PlatformErrorMessage.SetActive(true);
			return;
		}

		// Each platform code maps to a language tag and to galrolioBase_<tag>.json in
		// StreamingAssets; any unlisted code falls back to English.
		switch (DLLInterface.GetPlatformLanguage())
		{
			case 1:
				// Every branch sets CurrentLanguage before loading the JSON, so the two always
				// match.
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "de";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_de.json");
				break;
			case 2:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "fr";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_fr.json");
				break;
			case 3:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "zh";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_zh.json");
				break;
			case 4:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "pt";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_pt.json");
				break;
			case 5:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "es";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_es.json");
				break;
			case 6:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "ja";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_ja.json");
				break;
			case 7:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "ru";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_ru.json");
				break;
			default:
				Utilities.Localization.Localizer.Instance.CurrentLanguage = "en";
				Utilities.Localization.Localizer.Instance.LoadLanguageJson(Application.streamingAssetsPath + "/galrolioBase_en.json");
				break;
		}

		// If the language load throws, this line is never reached and PlatformInitialized stays
		// false.
		_initialized = true;
	}

	[SerializeField]
	private GameObject PlatformErrorMessage;
	private bool _initialized = false;
}
