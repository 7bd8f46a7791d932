/*
 * Turns its object toward a camera every frame, also in edit mode. Until a camera is found, Update
 * retries Camera.main, and rotation starts on the frame after one is found.
 */
using UnityEngine;

[ExecuteInEditMode]
public class LookAtCamera : MonoBehaviour
{
  private bool _initialized;
  private Camera _currentCamera;

  private void Awake() => _currentCamera = Camera.main;

  private void Update()
  {
    if (_initialized)
      transform.LookAt(_currentCamera.transform);
    else
    {
      this._initialized = this._currentCamera != null;
      if (this._currentCamera == null)
        this._currentCamera = Camera.main;
    }
  }

  public void SetCamera(Camera newCam) => this._currentCamera = newCam;
  }
