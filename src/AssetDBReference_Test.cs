/*
 * Loads the assigned GameAssetDB's test character manifest when this component wakes.
 */
using UnityEngine;

[ScriptOrder(-80)]
public class AssetDBReference_Test : MonoBehaviour
{
    [SerializeField] private GameAssetDB _gameAssetDB;

    private void Awake()
    {
        _gameAssetDB.LoadCharacterManifest_Test();
    }
}
