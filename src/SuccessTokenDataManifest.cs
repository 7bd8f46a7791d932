/*
 * Holds the success-token catalogue and its categories as read from JSON by Newtonsoft, and finds
 * tokens by identifier.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

[Serializable]
public class SuccessTokenDataManifest
{
    [Serializable]
    public struct SuccessTokenManifest
    {
        public string Identifier;
        public string Title;
        public string Description;
        public string Image;
        public int[] Points;
        public int[] Metrics;
        public string MetricUnit;
        public string MetricTitle;
        public string[] ReplacementParams;
        public EnumCadenceType CadenceType;
        public byte Category;

        public enum EnumCadenceType : byte
        {
            monthly,
            permanent
        }
    }

    [Serializable]
    public struct SuccessCategoryManifest
    {
        public int Order;
        public string Name;
        public string IconAssetID;
    }
    
    public List<SuccessTokenManifest> SuccessTokens;
    public Dictionary<uint, SuccessCategoryManifest> SuccessCategories;

    public static SuccessTokenDataManifest Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<SuccessTokenDataManifest>(json);
    }

    public SuccessTokenManifest GetSuccessTokenWithIdentifier(string identifier)
    {
        // This is a linear search that returns the first match, so if identifiers repeat, the
        // earlier entry wins.
        for (int i = 0; i < SuccessTokens.Count; i++)
        {
            var token = SuccessTokens[i];
            if (token.Identifier == identifier)
            {
                return SuccessTokens[i];
            }
        }

        // An unknown identifier returns a placeholder instead of throwing. Its other fields are
        // defaults: null strings and arrays, category zero and monthly cadence.
        return new SuccessTokenManifest {Identifier = "INVALID SUCCESS TOKEN"};
    }
}
