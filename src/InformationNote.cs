using UnityEngine;

/// <summary>
/// Gives the ability in Unity's inspector to display multiline Strings and activate/deactivate scripts from inspector.
/// </summary>

[AddComponentMenu("Miscellaneous/Inspector Text Info Note")]
public class InformationNote : MonoBehaviour
{
	public bool isReady = true;
	public string TextInfo="Type your message here and press enter to send";
	public string spaceMessage = (string.Empty);
	private void Awake()
	{
		// Disabling on Awake leaves the component inert at runtime; its fields serve only as
		// inspector text.
		this.enabled = false;
	}
	public void SwitchToggle()
	{
		this.isReady = !this.isReady;
	}
}
