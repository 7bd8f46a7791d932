/*
 * Serializable construction data for a buildable: the materials it needs, its build duration and
 * cost, and its category placement.
 */
using System;
using UnityEngine;
using UnityEngine.Serialization;

[Serializable]
public struct BuildablePropertyManifest
{
	public MaterialAmountManifest[] NeededMaterials;
    public uint BuildDuration;
	public int BuildCost;

    public int Category;
    public int OrderInCategory;
}
