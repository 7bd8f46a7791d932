/*
 * Moves this object to the given offset, then labels each text with its own rounded world x and z
 * as "x, z".
 */
using UnityEngine;
using TMPro;

public class CoordinatesIndicator : MonoBehaviour
{
    [SerializeField] private TMP_Text[] _coordinateTexts;

    public void UpdateCoordinates(Vector3 offset)
    {
        transform.position = offset;

        for (int i = 0; i < _coordinateTexts.Length; ++i)
        {
            _coordinateTexts[i].text = string.Format("{0}, {1}", Mathf.RoundToInt(_coordinateTexts[i].transform.position.x), Mathf.RoundToInt(_coordinateTexts[i].transform.position.z));
        }
    }
}
