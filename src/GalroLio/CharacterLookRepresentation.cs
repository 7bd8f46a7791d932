/*
 * Represents a character's appearance as an interactable, outlineable component. Initialize
 * creates a child CharacterBase at the same position and rotation; each look update rebuilds the
 * character through it and attaches outline components to the resulting mesh, and the IOutlineable
 * members drive that outline.
 */
using System;
using System.Collections.Generic;
using engineflats;
using FlatBuffers;
using GalroLio.GUI;
using UnityEngine;

namespace GalroLio
{
	public class CharacterLookRepresentation : InteractableComponent, IOutlineable
	{

		public uint EntityID { get; private set;}

		private GameAssetDB _assetDB;

		private CharacterBase _base;

		private OutlinedObject _outline;
		

		public void Initialize(uint entityID, GameAssetDB assetDB)
		{
			EntityID = entityID;
			_assetDB = assetDB;
			_base = new GameObject("base").AddComponent<CharacterBase>();
			_base.transform.position = transform.position;		
			_base.transform.rotation = transform.rotation;		
			_base.transform.parent = transform;

			_base.Initialize(_assetDB);
		}

		public override InteractionPriority GetPriority() 
		{
			// default idle priority
			return InteractionPriority.Characters;
		}

		public override InteractableType GetInteractableType() 
		{
			return InteractableType.Character;
		}

		public void UpdateLookState(CharacterLookState state)
		{
			var type = state.CharacterType;
			var skinID = state.SkinColor;
			var hairColorID = state.HairColor;
			var paletteId = state.ColorPalette;
			var lookPartIDs = new ushort[state.CharacterLookPartsLength];
			for (int i = 0; i < state.CharacterLookPartsLength; i++)
			{
				lookPartIDs[i] = state.CharacterLookParts(i);
			}

			// Parts whose asset id ends in "none" are left out; if every part is, the mesh is not
			// rebuilt and _outline keeps its previous value.
			var parts = new List<CharacterLookPart>(state.CharacterLookPartsLength);

			foreach(var partId in lookPartIDs)
			{
				if(!_assetDB.GetCharacterLookPart(partId).AssetId.EndsWith("none"))
					parts.Add(_assetDB.GetCharacterLookPart(partId));
			}

			if(parts.Count > 0) {	
				var characterMesh = _base.UpdateCharacterLook((uint)type, parts, skinID, hairColorID, paletteId);
				_outline = characterMesh.Renderer.gameObject.AddComponent<OutlinedObject>();
				characterMesh.Renderer.gameObject.AddComponent<OutlineOccluder>();
				// New outlines start hidden until SetOutlineActive turns them on.
				_outline.enabled = false;
			}	
			
			// Visibility is applied on every update, even when no parts remained.
			_base.SetVisible(state.Visible);
		}

		bool IOutlineable.SetOutlineColor(Color col) {
			// Unity's overloaded == treats a destroyed component as null, so false tells the
			// caller this object is gone.
			if(this == null) { 
				return false;	
			}

			// Without an outline yet the call changes nothing but still reports true.
			if(_outline != null) {
				_outline.color = col;
			}

			return true;
		}

		bool IOutlineable.SetOutlineActive(bool active) {
			if(this == null) { 
				return false;	
			}

			if(_outline != null) {
				_outline.enabled = active;
			}

			return true;
		}

		Color IOutlineable.OutlineColor {
			get
			{
				if(_outline != null) {
					return _outline.color;	
				}
				return Color.clear;
			}
		}

		bool IOutlineable.OutlineIsActive {
			get {
				return _outline != null && _outline.enabled;
			}
		}
	}
}
