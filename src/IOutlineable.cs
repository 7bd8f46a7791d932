/*
 * Contract for objects whose outline color and visibility can be set and read back.
 */
using UnityEngine;

public interface IOutlineable
{
    bool SetOutlineColor(Color col);
    bool SetOutlineActive(bool active);

    Color OutlineColor { get; }
    bool OutlineIsActive { get; }
}
