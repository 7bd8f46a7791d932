using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace Utilities.Localization
{
    /// <summary>
    /// The <see cref="Localizer"/> class manages localization of strings. It loads localized strings from a JSON file and provides a mechanism to retrieve the localized string for a given identifier.
    /// </summary>
    public class Localizer
    {
        private static Localizer _instance;
        private Dictionary<string, string> _localizedStrings;

        /// <summary>
        /// Initializes a new instance of the <see cref="Localizer"/> class.
        /// </summary>
        public Localizer()
        {
        }

        /// <summary>
        /// Gets the instance of the <see cref="Localizer"/> class (singleton).
        /// </summary>
        public static Localizer Instance
        {
            get
            {
                if (_instance == null)
                {
                    // The instance is created on first access and never replaced afterward.
                    _instance = new Localizer();
                }

                return _instance;
            }
        }

        /// <summary>
        /// Gets or sets the current language.
        /// </summary>
        /// <value>The current language.</value>
        public string CurrentLanguage { get; set; }

        /// <summary>
        /// Clears the localized strings dictionary.
        /// </summary>
        public void ClearDictionary()
        {
            _localizedStrings = null;
        }

        /// <summary>
        /// Loads the language JSON file and deserializes it into a dictionary.
        /// </summary>
        /// <param name="jsonFileName">Name of the JSON file.</param>
        public void LoadLanguageJson(string jsonFileName)
        {
            string json = File.ReadAllText(jsonFileName);
            // This replaces the whole store and drops entries merged in before. Lookups match keys
            // case-sensitively.
            _localizedStrings = JsonConvert.DeserializeObject<Dictionary<string, string>>(json);
        }

        /// <summary>
        /// Adds localized strings from a JSON content to the existing dictionary.
        /// </summary>
        /// <param name="jsonContent">The JSON content.</param>
        public void AddLocalizedStrings(string jsonContent)
        {
            // Parse the JSON content and add the localized strings to the existing dictionary
            var additionalStrings = JsonConvert.DeserializeObject<Dictionary<string, string>>(jsonContent);

            if (_localizedStrings == null)
            {
                // The parsed dictionary becomes the store itself. jsonContent must be a JSON
                // object, because a null result would fail the loop below on a later call.
                _localizedStrings = additionalStrings;
            }
            else
            {
                foreach (var pair in additionalStrings)
                {
                    // Indexer assignment lets a later entry overwrite an existing key instead of
                    // throwing, so text added later replaces loaded text.
                    _localizedStrings[pair.Key] = pair.Value;
                }
            }
        }


        /// <summary>
        /// Gets the value of the specified key from the dictionary.
        /// </summary>
        /// <param name="identifier">The identifier of the key.</param>
        /// <returns>The value of the specified key, "LocaStringIdentifier is null" if the identifier is null, or the identifier itself if no value is found.</returns>
        public string this[string identifier]
        {
            get
            {
                if (identifier == null)
                {
                    // TryGetValue throws on a null key, so a null identifier returns this fixed
                    // text instead.
                    return "LocaStringIdentifier is null";
                }
                
                if (_localizedStrings != null)
                {
                    string str = string.Empty;
                    if (_localizedStrings.TryGetValue(identifier, out str))
                    {
                        return str;
                    }
                    else
                    {
                        // A missing key falls back to the identifier, so untranslated keys still
                        // show readable text.
                        return identifier;
                    }
                }

                else
                {
                    // Before any load, or after ClearDictionary, every lookup returns the
                    // identifier unchanged.
                    return identifier;
                }
             }
         }

        /// <summary>
        /// Gets the count.
        /// </summary>
        /// <value>The current count of elements in the dictionary.</value>
        public int Count
        {
            get
            {
                // This is zero when nothing is loaded or after ClearDictionary.
                return _localizedStrings?.Count ?? 0;
            }
        }

        /// <summary>
        /// Fills a list with all entries from the dictionary that contain the specified search string.
        /// </summary>
        /// <param name="search">The search string.</param>
        /// <param name="foundEntries">The list to fill with found entries.</param>
        public void FillListWithFindResults(string search, List<KeyValuePair<string, string>> foundEntries)
        {
            if (_localizedStrings == null)
            {
                return;
            }

            // The search must not be null. ToLower uses the current culture, and matches are
            // appended without clearing foundEntries.
            string searchLower = search.ToLower(); // Convert the search string to lowercase
            foreach (var pair in _localizedStrings)
            {
                if (pair.Key.ToLower().Contains(searchLower)) // Convert the key to lowercase and check if it contains the search string
                {
                    foundEntries.Add(pair);
                }
            }
        }
    }
}
