/*
 * Each LateUpdate, in edit mode too, turns this object to face Target, with Up as the up hint.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAtConstraint : MonoBehaviour
{
    public Transform Target;

    public Vector3 Up = Vector3.up;

    private void LateUpdate()
    {
        if (Target != null)
        {
            transform.LookAt(Target, Up);
        }
    }
}
