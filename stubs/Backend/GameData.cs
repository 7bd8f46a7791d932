// Stand-in for the game's native backend (DLLInterface): the game data of a mod, read from its manifest file.
using System.Collections.Generic;
using System.IO;
using System.Text.Json;

namespace BackendStandIn
{
    /// <summary>
    /// A mod string is "<mod>/<scenario>" (e.g. "base/freeplay"); the mod's game data manifest is
    /// Mods/<mod>/gamedata/gamedata.json, JSON in the shape GameDataManifest.Deserialize reads. The client
    /// gets the text as it is; the server reads only what it needs for its answers.
    /// </summary>
    public class GameData
    {
        public const string DefaultMod = "base/freeplay";

        public string Json { get; private set; }
        public float SecondsPerDay { get; private set; }
        public int StartingCapital { get; private set; }
        public ushort[] Buildables { get; private set; }

        /// <summary>
        /// The whole manifest, for the sections the world reads as it needs them.
        /// </summary>
        public JsonElement Root { get; private set; }

        readonly Dictionary<int, string> _models = new Dictionary<int, string>();
        readonly Dictionary<int, string> _names = new Dictionary<int, string>();
        readonly Dictionary<int, ushort> _firstCases = new Dictionary<int, ushort>();

        public static string ManifestPath(string modsFolder, string mod)
        {
            string modName = mod.Split('/')[0];
            return Path.Combine(modsFolder, modName, "gamedata", "gamedata.json");
        }

        public static GameData Read(string modsFolder, string mod)
        {
            var data = new GameData();
            data.Json = File.ReadAllText(ManifestPath(modsFolder, mod));
            using (JsonDocument document = JsonDocument.Parse(data.Json))
            {
                JsonElement root = document.RootElement;
                data.Root = root.Clone();
                JsonElement tuning = root.GetProperty("TuningValues");
                data.SecondsPerDay = tuning.GetProperty("SecondsPerDay").GetSingle();
                data.StartingCapital = tuning.GetProperty("StartingCapital").GetInt32();
                foreach (JsonProperty look in root.GetProperty("ObjectLookProperties").EnumerateObject())
                {
                    data._models[int.Parse(look.Name)] = look.Value.GetProperty("ModelAssetID").GetString();
                }
                foreach (JsonProperty type in root.GetProperty("ObjectTypes").EnumerateObject())
                {
                    data._names[int.Parse(type.Name)] = type.Value.GetProperty("Name").GetString();
                }
                foreach (JsonProperty product in root.GetProperty("ProductTypes").EnumerateObject())
                {
                    foreach (JsonElement productCase in product.Value.GetProperty("Cases").EnumerateArray())
                    {
                        data._firstCases[int.Parse(product.Name)] = productCase.GetProperty("CaseModuleID").GetUInt16();
                        break;
                    }
                }
                var buildables = new List<ushort>();
                foreach (JsonProperty buildable in root.GetProperty("BuildableProperties").EnumerateObject())
                {
                    buildables.Add(ushort.Parse(buildable.Name));
                }
                data.Buildables = buildables.ToArray();
            }
            return data;
        }

        /// <summary>
        /// The model of an object type, or null when the manifest gives it none.
        /// </summary>
        public string Model(int objectType)
        {
            string model;
            return _models.TryGetValue(objectType, out model) ? model : null;
        }

        /// <summary>
        /// The case module of the product type's first case, or 0 when it has none.
        /// </summary>
        public ushort FirstCase(int productType)
        {
            ushort caseModule;
            return _firstCases.TryGetValue(productType, out caseModule) ? caseModule : (ushort)0;
        }

        /// <summary>
        /// The entry of the section for the ID (e.g. "CrafterProperties", 100), false when the manifest has none.
        /// </summary>
        public bool TryGet(string section, int id, out JsonElement entry)
        {
            entry = default(JsonElement);
            JsonElement entries;
            return Root.TryGetProperty(section, out entries) && entries.TryGetProperty(id.ToString(), out entry);
        }

        /// <summary>
        /// What building the buildable costs, or 0 when the manifest does not list it.
        /// </summary>
        public int Price(int buildableID)
        {
            JsonElement buildable;
            return TryGet("BuildableProperties", buildableID, out buildable) ? buildable.GetProperty("BuildCost").GetInt32() : 0;
        }

        public string Name(int objectType)
        {
            string name;
            return _names.TryGetValue(objectType, out name) ? name : null;
        }
    }
}
