/*
 * Highlights and opens hyperlinks inside a TextMeshPro text while the pointer is over its object.
 * Pointer enter turns on per-frame polling in LateUpdate, which finds the link under the mouse and
 * recolors that link's characters. Leaving a link or the object restores the normal color, and a
 * click opens the active link's ID as a URL. _activeLinkIndex is -1 whenever no link is
 * highlighted.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro; 

public class GUILinkhandler : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler{

TextMeshProUGUI m_TextMeshPro;
bool isHoveringObject;
Color32 _linkcolorNormal = new Color32(200, 54, 15, 255);
Color32 _linkcolorOver = new Color32(104, 188, 163, 255);
TMP_LinkInfo _linkInfo;
bool  isPointerOverLink;
/// <summary>
/// -1 means no link is highlighted; PointerLeftLink resets it to that value.
/// </summary>
int _activeLinkIndex  = -1; 
 

void Start () {
		m_TextMeshPro = gameObject.GetComponent<TextMeshProUGUI>();
		isPointerOverLink = false;
}

void LateUpdate () {
	if (isHoveringObject) {
		CheckLinkUnderPointer();
	}
}

void CheckLinkUnderPointer () {
		 int l_index = TMP_TextUtilities.FindIntersectingLink(m_TextMeshPro, Input.mousePosition, Camera.main);

		// Runs whenever the link under the pointer differs from the highlighted one, so the old
		// link is restored before a new one is colored.
		if (l_index == -1 && _activeLinkIndex != -1 || l_index != _activeLinkIndex) {
			PointerLeftLink();
		}

		if (l_index != -1 && l_index != _activeLinkIndex) {
			_activeLinkIndex = l_index;
			isPointerOverLink = true;
			 recolorLink(_activeLinkIndex, true);
		}
		 
 
	}

	void recolorLink (int pLinkIndex, bool pActive) {
		
		// Each visible character has four vertices starting at vertexIndex in its material's mesh,
		// and all four get the same color; UpdateVertexData then pushes the edited colors to the
		// mesh.
		_linkInfo = m_TextMeshPro.textInfo.linkInfo[pLinkIndex];

		for (int i = 0; i < _linkInfo.linkTextLength; i++) {
			TMP_CharacterInfo charInfo = m_TextMeshPro.textInfo.characterInfo[_linkInfo.linkTextfirstCharacterIndex + i];

			if (!charInfo.isVisible) continue;

			int meshIndex = charInfo.materialReferenceIndex;
			int vertexIndex = charInfo.vertexIndex;

			Color32[] newVertexColors = m_TextMeshPro.textInfo.meshInfo[meshIndex].colors32;

			if (pActive) {
				newVertexColors[vertexIndex + 0] =  newVertexColors[vertexIndex + 1] =  newVertexColors[vertexIndex + 2] =  newVertexColors[vertexIndex + 3] = _linkcolorOver;
					
			} else {
				newVertexColors[vertexIndex + 0] =  newVertexColors[vertexIndex + 1] =  newVertexColors[vertexIndex + 2] =  newVertexColors[vertexIndex + 3] = _linkcolorNormal;
			}
		}

		m_TextMeshPro.UpdateVertexData(TMP_VertexDataUpdateFlags.All);
	}

 void PointerLeftLink () {
		if (isPointerOverLink) {
			recolorLink(_activeLinkIndex, false);
			_activeLinkIndex = -1;
			isPointerOverLink = false;

		}

}

public void OnPointerEnter(PointerEventData eventData){
	CheckLinkUnderPointer ();
	isHoveringObject = true;
	 
}

public void OnPointerExit(PointerEventData eventData){
	isHoveringObject = false;
	PointerLeftLink ();
     
}

public void OnPointerClick(PointerEventData eventData){
	if (_activeLinkIndex != -1) {
		Debug.Log("Open link " + m_TextMeshPro.textInfo.linkInfo[_activeLinkIndex].GetLinkID());
		Application.OpenURL(m_TextMeshPro.textInfo.linkInfo[_activeLinkIndex].GetLinkID());
	}
}

}
