/*
 * Contract for something that creates a GameObject and sets it up, and reports its ids, bounds and
 * eye level, and takes a blink state.
 */
using UnityEngine;

public interface DynamicImage
{
    GameObject CreateObject();
    void SetupCreatedObject(GameObject instancedObject);
    object GetObjectId();
    object GetSetupId();
    Bounds GetBounds(GameObject instancedObject);
    float GetEyeLevel();
    void SetBlinkState(bool v);
}
