using System.Collections.Generic;
using GalroLio;
using UnityEngine;

/// <summary>
/// Controls an instantiated character prefab mesh, containing flexible slots for clothing and animations.
/// </summary>
public class CharacterBase : MonoBehaviour
{
    private GameAssetDB _assetDB;
    private CharacterMesh _character;
    private GameObject _carryBox;
    const string _walkState = "walk";
    const string _walkCarryState = "walk_carry";
    const string _idleState = "idle";
    const string _idleCarryState = "idle_carry";
    const string _runState = "run";
    const string _workState = "work_stand";

    /// <summary>
    /// The animator component of the current character mesh.
    /// </summary>
    public Animator Animator
    {
        get
        {
            return _character.Animator;
        }
    }

    /// <summary>
    /// Initializes the character controller.
    /// </summary>
    /// <param name="assetDB"></param>
    public void Initialize(GameAssetDB assetDB)
    {
        _assetDB = assetDB;
        _character = new CharacterMesh(assetDB, transform);
    }

    /// <summary>
    /// Check if the character is initialized.
    /// </summary>
    /// <returns></returns>
    public bool IsInitialized()
    {
        return _character != null;
    }

    /// <summary>
    /// Disables/enabled the character game object.
    /// </summary>
    /// <param name="visible"></param>
    public void SetVisible(bool visible)
    {
        gameObject.SetActive(visible);
    }

    /// <summary>
    /// Updates the look of the character.
    /// </summary>
    /// <param name="characterType"></param>
    /// <param name="lookParts"></param>
    /// <param name="skinColor"></param>
    /// <param name="hairColor"></param>
    /// <param name="colorPalette"></param>
    /// <returns></returns>
    public CharacterMesh UpdateCharacterLook(uint characterType, List<CharacterLookPart> lookParts, ushort skinColor, ushort hairColor, ushort colorPalette)
    {
        // Empty or null-containing lists are rejected with null, and the current look stays as it
        // was.
        if (lookParts.Count == 0)
        {
            Debug.LogError("Trying to create a character with no look parts");
            return null;
        }

        if (lookParts.Exists(x => x == null))
        {
            Debug.LogError("Trying to Update the character look with an null lookpart");
            return null;
        }

        // LookParts is compared by reference, so any other list rebuilds the look even with equal
        // contents, and passing the stored list itself only updates colours. This also keeps the
        // Clear below from emptying the caller's list before it is copied.
        if (characterType != _character.CharacterType || lookParts != _character.LookParts)
        {
            // The model is only replaced when the character type changes; new parts on the same
            // type reuse the existing animator object.
            if (characterType != _character.CharacterType && _character.AnimatorObject != null)
            {
                // DestroyImmediate removes the old model within this call, rather than at frame
                // end, so it is gone before the new one is instantiated under the same parent.
                DestroyImmediate(_character.AnimatorObject);
                _character.AnimatorObject = null;
            }

            if (_character.AnimatorObject == null)
            {
                _character.AnimatorObject = Instantiate(_assetDB.GetCharacterModel(characterType).Model, transform.position, transform.rotation);
                // Parenting after spawning at the parent's world pose leaves the model aligned
                // with this object.
                _character.AnimatorObject.transform.parent = transform;
                _character.Animator = _character.AnimatorObject.GetComponent<Animator>();
                _character.Renderer = _character.AnimatorObject.GetComponentInChildren<SkinnedMeshRenderer>();
            }
            
            _character.CharacterType = characterType;
            _character.LookParts.Clear();
            _character.LookParts.AddRange(lookParts);
            _character.CreateNewLook();
            // Colours are always reapplied after a rebuild, even when they did not change.
            _character.UpdateColors(skinColor, hairColor, colorPalette);
        }
        else if (skinColor != _character.SkinColor || hairColor != _character.HairColor || colorPalette != _character.ColorPalette)
        {
            // only update colors
            _character.UpdateColors(skinColor, hairColor, colorPalette);
        }

        return _character;
    }

    /// <summary>
    /// Plays an animation.
    /// </summary>
    /// <param name="animationName"></param>
    public void Play(string animationName, float animSpeed = 1f)
    {
        // skip if the look was not loaded
        if (_character.Animator == null)
            return;

        _character.Animator.speed = animSpeed;
        _character.Animator.Play(animationName);
    }

    /// <summary>
    /// Plays the walk animation.
    /// </summary>
    public void Walk(float animSpeed = 1f, GameObject carryModel = null, Sprite carrySprite = null)
    {
        // The sprite, not the model, selects the carry animation; Run and Work have no carry
        // variant.
        Play(carrySprite != null ? _walkCarryState : _walkState, animSpeed);
        ShowCarryBox(carryModel, carrySprite);
    }

    /// <summary>
    /// Plays the run animation.
    /// </summary>
    public void Run(float animSpeed = 1f, GameObject carryModel = null, Sprite carrySprite = null)
    {
        Play(_runState, animSpeed);
        ShowCarryBox(carryModel, carrySprite);
    }

    /// <summary>
    /// Plays the idle animation.
    /// </summary>
    public void Idle(float animSpeed = 1, GameObject carryModel = null, Sprite carrySprite = null)
    {
        Play(carrySprite != null ? _idleCarryState : _idleState, animSpeed);
        ShowCarryBox(carryModel, carrySprite);
    }

    /// <summary>
    /// Plays the work animation.
    /// </summary>
    public void Work(float animSpeed = 1, GameObject carryModel = null, Sprite carrySprite = null)
    {
        Play(_workState, animSpeed);
        ShowCarryBox(carryModel, carrySprite);
    }

    /// <summary>
    /// Starts/Stops blink in the eyes.
    /// </summary>
    public void SetBlinkState(bool shouldBlink)
    {
        // Requires a loaded look; the third material slot receives the _Blink value.
        _character.Renderer.materials[2].SetFloat("_Blink", shouldBlink ? 1f : 0f);
    }

    /// <summary>
    /// Shows or hides the carry slot.
    /// </summary>
    /// <param name="carrySprite"></param>
    public void ShowCarryBox(GameObject carryModel, Sprite carrySprite)
    {
        if (carrySprite != null)
        {
            if (_carryBox == null)
            {
                // wait until model is set up
                if (_character.BoxSlot != null)
                {
                    _carryBox = Instantiate(carryModel, _character.BoxSlot);
                    _carryBox.transform.localPosition = Vector3.zero;
                    _carryBox.transform.localRotation = Quaternion.Euler(0, 90, 0);
                }
                else
                {
                    // Retries every frame until the model exposes its box slot.
                    GenericSingletonBehaviour<ExecutionDelayer>.Instance.ExecuteNextFrame(() =>
                    {
                        ShowCarryBox(carryModel, carrySprite);
                    });
                    return;
                }
            }

            // Once a box exists, a different carryModel is ignored and only the sprite changes;
            // the prefab needs a MaterialRepresentation.
            var crateRenderer = _carryBox.GetComponent<MaterialRepresentation>();
            crateRenderer.SetSprite(carrySprite);
            _carryBox.SetActive(true);
        }
        else
        {
            if (_carryBox == null)
                return;

            // Unity's == reports the destroyed box as null, so the next sprite creates a fresh
            // one.
            Destroy(_carryBox);
        }
    }
}
