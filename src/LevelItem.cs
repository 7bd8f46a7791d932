/*
 * MonoBehaviour holding an item index; Start and Update are empty.
 */
using UnityEngine;

public class LevelItem : MonoBehaviour
{
    public uint ItemIndex;

    void Start()
    {
        
    }

    void Update()
    {
        
    }
}
