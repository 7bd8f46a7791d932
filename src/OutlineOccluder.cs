/*
 * Keeps a static list of enabled instances, adding on enable and removing on disable, and caches
 * the object's Renderer in Awake for GetRenderer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// With this attribute, the list registration also runs while editing, not only in play mode.
/// </summary>
[ExecuteInEditMode]
public class OutlineOccluder : MonoBehaviour
{
    public static List<OutlineOccluder> ActiveOutlineOccluders = new List<OutlineOccluder>();

    Renderer _renderer;

    public void Awake()
    {
        _renderer = GetComponent<Renderer>();
    }

    public Renderer GetRenderer() => _renderer;

    void OnEnable()
    {
        ActiveOutlineOccluders.Add(this);
    }

    void OnDisable()
    {
        ActiveOutlineOccluders.Remove(this);
    }
}
