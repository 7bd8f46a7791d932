/*
 * Displays one changelog page: headline, text, an image or looping video, and a button that opens
 * the entry's web address. Initialize wires the button once. SetEntryData then shows only the
 * parts that were given and points the raw image at either a loaded texture or the render texture
 * the video player draws into.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

public class MainMenu_Changelog_Entry : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _logText;

    [SerializeField]
    private TextMeshProUGUI _logHeadline;

    [SerializeField]
    private RawImage _logImage;

    [SerializeField]
    private VideoPlayer _videoPlayer;

    [SerializeField]
    private Button _controlBtnOpenUrl;

    private string _url;

    public void Initialize()
    {
        _controlBtnOpenUrl.onClick.AddListener(OpenExternalURL);
    }

    public void SetEntryData(string pFilename, string pLogHeadline, string pLogText, Texture2D pLogTexture, RenderTexture pRt, string pUrl)
    {
        // Empty strings hide their text objects; the image shows when either texture is present.
        _logText.gameObject.SetActive(pLogText != string.Empty);
        _logImage.gameObject.SetActive(pLogTexture != null || pRt != null);
        _logHeadline.gameObject.SetActive(pLogHeadline != string.Empty);
        _url = pUrl;

        if (pLogText != string.Empty)
        {
            _logText.text = pLogText;
        }

        if (pLogHeadline != string.Empty)
        {
            _logHeadline.text = pLogHeadline;
        }

        // A still image disables the video player, while a render texture enables it, plays the
        // file path and shows its output; with neither, the player is left as it was.
        if (pLogTexture != null)
        {
            _logImage.texture = pLogTexture;
            _videoPlayer.enabled = false;
        }

        if (pRt != null)
        {
            _videoPlayer.enabled = true;
            _videoPlayer.url = pFilename;
            _videoPlayer.targetTexture = pRt;
            _logImage.texture = pRt;
        }
    }

    private void OpenExternalURL()
    {
        // An empty address makes the button do nothing.
        if (_url != string.Empty)
        {
            Application.OpenURL(_url);
        }
    }
}
