using GalroLio.GUI;
using UnityEngine;

/// <summary>
/// Both Unity callbacks are empty; the script only brings the GUI namespace into the scene.
/// </summary>
public class TrashCan_Test : MonoBehaviour {
    // Start is called before the first frame update
    void Start() {
    }

    // Update is called once per frame
    void Update() {
    }
}
