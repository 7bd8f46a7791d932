using UnityEngine;

/// <summary>
/// Component that provides other components such as MaterialSwitcher with
/// references to materials from a Switchable Mesh Renderer
/// </summary>
public class SwitchableMaterialsProvider : MonoBehaviour {

    /// <summary>
    /// Public field so it can be assigned in the Unity Inspector.
    /// </summary>
    public MeshRenderer SwitchableMeshRenderer;
    
}
