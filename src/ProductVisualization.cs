/*
 * Configures a product model's look: which tagged model variant is shown in each category, and
 * which color variance index its materials get. CollectColorVariances, an inspector button, walks
 * the child hierarchy and stores every renderer material slot whose material has the color
 * variance property. SetColorVariance then writes one integer to all stored slots. GetBounds
 * measures the combined renderer bounds as if the object stood at the world origin.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using DG.Tweening.Core;
using TMPro;
using UnityEngine;
using Sirenix.OdinInspector;

public class ProductVisualization : MonoBehaviour {
	private const string COLOR_PROPERTY_NAME = "__ProductColorVariance";

	[SerializeField] private ModelTagVariance[] _modelTagVariances;
	[SerializeField] private ColorVariance[] _colorVariances;

	[Serializable]
	public struct ModelTagVariance {
		[InfoBox(
				 "The first model in this category that has a tag from the products tags (or no tag at all!) will be visible, the rest will be hidden!",
				 InfoMessageType.Info)] public TagModel[] Models;
	}

	[Serializable]
	public struct TagModel {
		public string     Tag;
		public GameObject ModelObject;
	}

	[Serializable]
	public struct ColorVariance {
		public MeshRenderer ColorObject;
		public int MaterialIndex;
	}

	/// <summary>
	/// -1 marks the ID as not yet looked up; the getter caches Shader.PropertyToID on first use.
	/// </summary>
	private int _colorPropertyID = -1;
	public int ColorPropertyID {
		get {
			if (_colorPropertyID == -1) {
				_colorPropertyID = Shader.PropertyToID(COLOR_PROPERTY_NAME);
			}
			return _colorPropertyID;
		}
	}

	[Button(ButtonSizes.Medium)]
	public void CollectColorVariances() {
		List<ColorVariance> list = new List<ColorVariance>();

		AddChildrenColorVariances(transform, list);

		_colorVariances = list.ToArray();
	}

	private void AddChildrenColorVariances(Transform parent, List<ColorVariance> list) {
		// Only children are visited, so a renderer on this object itself is not collected; the
		// walk recurses depth first.
		foreach (Transform child in parent) {
			MeshRenderer mr = child.GetComponent<MeshRenderer>();
			if (mr != null) {
				// One entry is added per matching material slot, so a renderer with two such
				// materials appears twice.
				for (int i = 0; i < mr.sharedMaterials.Length; i++) {
					if (mr.sharedMaterials[i].HasProperty(COLOR_PROPERTY_NAME)) {
						list.Add(new ColorVariance() {
							ColorObject   = mr,
							MaterialIndex = i
						});
					}
				}
			}

			if (child.childCount > 0) {
				AddChildrenColorVariances(child, list);
			}
		}
	}

	public void SetActiveTags(string[] tags) {
		for (int i = 0; i < _modelTagVariances.Length; i++) {
			TagModel[] variances = _modelTagVariances[i].Models;

			// Once a model in a category matches, every later model in it is hidden: with tags
			// {A}, models tagged B, A and empty show only A.
			bool skipAll = false;
			for (int j = 0; j < variances.Length; j++) {
				if (skipAll) {
					variances[j].ModelObject.SetActive(false);
					continue;
				}

				// A model with an empty tag always matches, so placed last it acts as the
				// fallback.
				bool hasMatch = string.IsNullOrEmpty(variances[j].Tag) || Array.IndexOf(tags, variances[j].Tag) > -1;
				variances[j].ModelObject.SetActive(hasMatch);

				skipAll = hasMatch;
			}
		}
	}

	public void SetColorVariance(int colorVariance) {
		for (int i = 0; i < _colorVariances.Length; i++) {
			// Writes to the shared material, so every renderer using that material sees the same
			// value.
			_colorVariances[i].ColorObject.sharedMaterials[_colorVariances[i].MaterialIndex].SetInt(ColorPropertyID, colorVariance);
		}
	}

	private List<Renderer> _rendererBuffer = new List<Renderer>();
	public Bounds GetBounds() {
		// The object is moved to the origin while measuring, so the result does not depend on
		// where it stands, and its position is restored on both return paths.
		Vector3 originalPos = transform.position;
		transform.position = Vector3.zero;

		GetComponentsInChildren<Renderer>(_rendererBuffer);
		// With no renderers, an empty Bounds at the origin is returned.
		if (_rendererBuffer.Count < 1) {
			transform.position = originalPos;
			return new Bounds();
		}

		// Starts from the first renderer's bounds rather than an empty Bounds, so the origin is
		// not pulled into the result.
		Bounds result = _rendererBuffer[0].bounds;
		for (int i = 1; i < _rendererBuffer.Count; i++) {
			result.Encapsulate(_rendererBuffer[i].bounds);
		}

		transform.position = originalPos;

		return result;
	}
}
