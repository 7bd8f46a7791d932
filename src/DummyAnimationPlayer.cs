/*
 * Plays one Animator state chosen by name. The name is hashed each time AnimationName is set.
 * Start and OnValidate run that setter again so the serialized name gets its hash, then play it if
 * playOnAwake or playOnUpdate allows. Callers can also play any state by name or by hash.
 */
using UnityEngine;

public class DummyAnimationPlayer : MonoBehaviour
{
    [SerializeField]
    private Animator _animator;

    /// <summary>
    /// Looks on this object first and then in its children, and only while the field is still
    /// empty.
    /// </summary>
    public Animator Animator
    {
        get
        {
            if (_animator == null)
            {
                _animator = GetComponent<Animator>();
                if (_animator == null)
                {
                    _animator = GetComponentInChildren<Animator>();
                }
            }
            return _animator;
        }
        set
        {
            _animator = value;
        }
    }

    public bool playOnAwake = true;
    public bool playOnUpdate = true;

    [SerializeField]
    private string _animationName;

    private int _animationId;

    public string AnimationName { get { return _animationName; } set { _animationName = value; _animationId = Animator.StringToHash(value); } }

    private void Start()
    {
        AnimationName = _animationName;
        if (playOnAwake)
        {
            PlayAnimation();
        }
    }

    public void PlayAnimation(string name)
    {
        PlayAnimation(Animator.StringToHash(name));
    }

    /// <summary>
    /// A hash of -1 means the stored AnimationName hash is used. This reads the _animator field
    /// directly, so nothing plays until that field is set in the Inspector or filled by reading
    /// Animator.
    /// </summary>
    public void PlayAnimation(int stateHash = -1)
    {
        if (stateHash == -1)
        {
            stateHash = _animationId;
        }

        if (_animator != null && stateHash != -1)
        {
            _animator.Play(stateHash);
        }
    }

    private void OnValidate()
    {
        AnimationName = _animationName;

        if (isActiveAndEnabled && playOnUpdate)
        {
            PlayAnimation();
        }
    }
}
