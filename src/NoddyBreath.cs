/*
 * Animates a character's breathing and blinking on unscaled time, so both keep running when
 * Time.timeScale changes. A looping curve scales the breathing joint, and its children are scaled
 * inversely. At random intervals the four eye transforms snap shut and then reopen to the
 * rotations captured in Awake.
 */
using DG.Tweening;
using UnityEngine;

public class NoddyBreath : MonoBehaviour
{
    #region SERIALIZE_FIELDS
    [SerializeField] private AnimationCurve _breath;
    [SerializeField] private Transform _breathingJoint;
    [SerializeField] private float _breathingStrength;
    [SerializeField] private float _breathingSpeed;

    [SerializeField] private float _blinkingIntervalMin;
    [SerializeField] private float _blinkingIntervalMax;
    private float _blinkCooldown;
    [SerializeField] private Transform _eyeUL;
    [SerializeField] private Transform _eyeUR;
    [SerializeField] private Transform _eyeLL;
    [SerializeField] private Transform _eyeLR;
    private Vector3 _eyeULStartRotation = new Vector3();
    private Vector3 _eyeURStartRotation = new Vector3();
    private Vector3 _eyeLLStartRotation = new Vector3();
    private Vector3 _eyeLRStartRotation = new Vector3();
    #endregion

    #region UNITY_CALLS
    /// <summary>
    /// Loop wrapping lets the curve be evaluated at any ever-growing time. The eye rotations are
    /// captured here so that OpenEyes has a pose to return to.
    /// </summary>
    private void Awake()
    {
        _breath.postWrapMode = WrapMode.Loop;

        _eyeULStartRotation = _eyeUL.localEulerAngles;
        _eyeURStartRotation = _eyeUR.localEulerAngles;
        _eyeLLStartRotation = _eyeLL.localEulerAngles;
        _eyeLRStartRotation = _eyeLR.localEulerAngles;

        _blinkCooldown = 1f;
    }

    void Update()
    {
        // The cooldown counts down in unscaled seconds. When it passes zero it is re-rolled
        // between the min and max interval, and the eyes close over 0.05 s on
        // timescale-independent tweens.
        _blinkCooldown -= Time.unscaledDeltaTime;
        if(_blinkCooldown < 0f)
        {
            _blinkCooldown = Random.Range(_blinkingIntervalMin, _blinkingIntervalMax);
            // Only the first eye's tween triggers OpenEyes, since all four tweens share the same
            // duration.
            _eyeUL.DOLocalRotate(Vector3.zero, 0.05f).SetUpdate(true).OnComplete(OpenEyes);
            _eyeUR.DOLocalRotate(Vector3.zero, 0.05f).SetUpdate(true);
            _eyeLL.DOLocalRotate(Vector3.zero, 0.05f).SetUpdate(true);
            _eyeLR.DOLocalRotate(Vector3.zero, 0.05f).SetUpdate(true);
        }

        float breathing = _breath.Evaluate(Time.unscaledTime * _breathingSpeed) * _breathingStrength;
        // The children get 1 - b while the joint gets 1 + b, which largely cancels out on them.
        // For example, b = 0.05 gives 1.05 × 0.95 = 0.9975 for a child.
        _breathingJoint.localScale = Vector3.one * (1f + breathing);

        foreach(Transform child in _breathingJoint)
        {
            child.localScale = Vector3.one * (1f - breathing);
        }
    }
    #endregion

    /// <summary>
    /// Holds the eyes shut for 0.15 s, then rotates each one back to its start pose over 0.05 s.
    /// </summary>
    private void OpenEyes()
    {
        _eyeUL.DOLocalRotate(_eyeULStartRotation, 0.05f).SetDelay(0.15f);
        _eyeUR.DOLocalRotate(_eyeURStartRotation, 0.05f).SetDelay(0.15f);
        _eyeLL.DOLocalRotate(_eyeLLStartRotation, 0.05f).SetDelay(0.15f);
        _eyeLR.DOLocalRotate(_eyeLRStartRotation, 0.05f).SetDelay(0.15f);
    }
}
