using System;
using System.IO;
using Newtonsoft.Json;

namespace GalroLio.GoodCompanion
{
    #region Data Structure Definition
    /// <summary>
    /// GoodCompanion Data Structure:
    ///
    /// GoodCompanionData
    /// |-Pages
    ///   |-GoodCompanionPageData[]
    ///     |- id :
    ///     |- Elements :
    ///       |- GoodCompanionElementData[]
    ///         |- type :
    ///         |- text : (Text/Header/CenteredText)
    ///         |- items : (BulletPoints)
    ///         |- file : (Image, Video)
    ///         |- title : (BulletPoints)
    ///
    /// To Access go inside pages -> For every single page check which element it is/contains.
    /// </summary>
    #endregion
    [Serializable]
    public struct GoodCompanionData
    {
        /// <summary>
        /// Page order in the file is the order the page indices refer to.
        /// </summary>
        public GoodCompanionPageData[] Pages;

        public static GoodCompanionData DeserializeFromFile(string filepath)
        {
            string datafile = File.ReadAllText(filepath);
            return Deserialize(datafile);
        }

        public static GoodCompanionData Deserialize(string jsonString)
        {
            // Parses into a struct, so a failed or empty parse yields default data whose Pages may
            // be null rather than an empty array.
            GoodCompanionData data = JsonConvert.DeserializeObject<GoodCompanionData>(jsonString);
            return data;
        }
    }
}
