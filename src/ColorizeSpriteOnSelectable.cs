/*
 * Empty marker component: list item views recolor only the sprite images that carry it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ColorizeSpriteOnSelectable : MonoBehaviour {
}
