using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One user setting of <see cref="GlobalSettings"/>, kept in PlayerPrefs between runs.
/// Value is what the user has chosen; Apply makes it the active value. A plain setting is stored
/// by Apply at once. A revertable setting (the UI scale) keeps the value that was active before
/// a change until the change is accepted by a second Apply, which stores it, or undone by Revert.
/// </summary>
public class Setting<T>
{
    private readonly string _key;
    private readonly bool _revertable;
    private readonly Func<T, int> _toStored;
    private T _applied;
    private T _revertValue;

    /// <summary>
    /// Raised with the new active value when Apply or Revert changes it.
    /// </summary>
    public event Action<T> OnChanged;

    /// <summary>
    /// Raised with the active value after every Apply and Revert.
    /// </summary>
    public event Action<T> OnApplied;

    public T Value { get; set; }

    /// <summary>
    /// True while an applied change is neither accepted nor reverted.
    /// </summary>
    public bool CanRevert { get; private set; }

    /// <param name="key">PlayerPrefs key.</param>
    /// <param name="defaultValue">Value when nothing is stored under the key.</param>
    /// <param name="revertable">Whether a change waits to be accepted or reverted.</param>
    /// <param name="toStored">Turns a value into the int kept in PlayerPrefs.</param>
    /// <param name="fromStored">Turns the stored int back into a value.</param>
    public Setting(string key, T defaultValue, bool revertable, Func<T, int> toStored, Func<int, T> fromStored)
    {
        _key = key;
        _revertable = revertable;
        _toStored = toStored;
        _applied = PlayerPrefs.HasKey(key) ? fromStored(PlayerPrefs.GetInt(key)) : defaultValue;
        Value = _applied;
    }

    public void Apply()
    {
        if (!EqualityComparer<T>.Default.Equals(Value, _applied))
        {
            // The first change after an accepted value remembers that value; further changes
            // before accepting keep it as the one to go back to.
            if (_revertable && !CanRevert)
            {
                _revertValue = _applied;
                CanRevert = true;
            }

            _applied = Value;
            if (!_revertable)
            {
                Store();
            }

            OnChanged?.Invoke(_applied);
        }
        else if (CanRevert)
        {
            // Applying the active value again accepts it.
            CanRevert = false;
            Store();
        }

        OnApplied?.Invoke(_applied);
    }

    public void Revert()
    {
        if (!CanRevert)
        {
            return;
        }

        CanRevert = false;
        _applied = _revertValue;
        Value = _revertValue;
        OnChanged?.Invoke(_applied);
        OnApplied?.Invoke(_applied);
    }

    private void Store()
    {
        PlayerPrefs.SetInt(_key, _toStored(_applied));
        PlayerPrefs.Save();
    }
}
