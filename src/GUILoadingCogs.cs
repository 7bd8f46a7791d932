/*
 * Declares a component whose Start and Update methods contain no code.
 */
using UnityEngine;

public class GUILoadingCogs : MonoBehaviour {

	void Start () {

	}
	
	void Update () {

	}
}
