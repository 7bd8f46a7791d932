/*
 * Gives Lua scripts a small helper object for creating GameObjects, tweening them and launching
 * files, and defines an attribute that carries an execution order number.
 */
using System;
using System.Diagnostics;
using DG.Tweening;
using UnityEngine;
using Debug = UnityEngine.Debug;

using GalroLio.LuaScripting;

/// <summary>
/// An attribute to control the execution order of scripts.
/// </summary>
public class ScriptOrder : Attribute
{
    public int order;
    public ScriptOrder(int order) { this.order = order; }
}

/// <summary>
/// Contains useful methods for scripters do quickly create objects and effects.
/// </summary>
public class ScriptingHelpers
{
    /// <summary>
    /// Creates a new instance of the helper class.
    /// </summary>
    public ScriptingHelpers(LuaScriptEnvironment env)
    {
        // Registers this instance in the script environment under the name sh, so scripts reach
        // these methods through it.
        env["sh"] = this;
    }

    /// <summary>
    /// Creates a blank GameObject.
    /// </summary>
    public GameObject CreateGO(string name = "gameObject")
    {
        return new GameObject(name);
    }

    /// <summary>
    /// Tweens a GameObject from one position to another.
    /// </summary>
    public void TweenGO(GameObject go, Vector3 from, Vector3 to, float duration)
    {
        // Killing earlier tweens on the transform first stops them fighting the new move, then the
        // object snaps to from. SetUpdate(true) makes the tween ignore Time.timeScale, so it keeps
        // running when the scale is 0.
        go.transform.DOKill();
        go.transform.position = from;
        go.transform.DOMove(to, duration).SetUpdate(true).SetEase(Ease.Linear);
    }

    /// <summary>
    /// Starts a new Process containing the file's path.
    /// </summary>
    public void StartWithFile(string filePath)
    {
        Process.Start(filePath);
    }
}
