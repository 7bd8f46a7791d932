/*
 * A MonoBehaviour whose constructor, Start and Update are all empty.
 */
using UnityEngine;

public class ActivityController : MonoBehaviour
{
    public ActivityController()
    {
    }

    private void Start()
    {
    }

    private void Update()
    {
    }
}
