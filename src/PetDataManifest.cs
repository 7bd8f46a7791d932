/*
 * Holds the pet list read from JSON and finds pets by numeric ID or by asset ID with linear scans
 * that return the first match.
 */
using System.Collections.Generic;
using Newtonsoft.Json;

[System.Serializable]
public class PetDataManifest
{
    public List<PetManifest> Pets;

    public static PetDataManifest Deserialize(string json)
    {
        return JsonConvert.DeserializeObject<PetDataManifest>(json);
    }

    public PetManifest GetPetWithID(uint id)
    {
        for (int i=0;i<Pets.Count;++i)
        {
            PetManifest currentPet = Pets[i];
            if (currentPet.ID == id)
                return Pets[i];
        }

        // With no match, a fresh placeholder with ID 0 and Name "INVALID PET" is returned instead
        // of null, so callers can test for ID 0.
        return new PetManifest
        {
            ID = 0,
            Name = "INVALID PET"
        };
    }


    public PetManifest GetPetWithAssetID(string assetID)
    {
        for (int i = 0; i < Pets.Count; ++i)
        {
            PetManifest currentPet = Pets[i];
            if (currentPet.AssetID == assetID)
                return Pets[i];
        }

        return new PetManifest
        {
            ID = 0,
            Name = "INVALID PET"
        };
    }
}
