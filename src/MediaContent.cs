/*
 * Switches one media slot between a still image and a looping video, showing only the matching raw
 * image. SetImage stops the player before showing the picture, while SetVideo sets the player's
 * path, turns on looping and starts playback.
 */
using UMP;
using UnityEngine;
using UnityEngine.UI;

public class MediaContent : MonoBehaviour
{
    [SerializeField]
    private RawImage _imageTarget;

    [SerializeField]
    private RawImage _videoTarget;

    [SerializeField]
    private UniversalMediaPlayer _player;

    public void SetImage(string pFilename, Texture2D pLogTexture)
    {
        _player.Stop();
        _videoTarget.gameObject.SetActive(false);
        _imageTarget.gameObject.SetActive(true);

        // A null texture keeps whatever image was shown before.
        if (pLogTexture != null)
        {
            _imageTarget.texture = pLogTexture;
        }
    }

    public void SetVideo(string pFilename)
    {
        _videoTarget.gameObject.SetActive(true);
        _imageTarget.gameObject.SetActive(false);

        _player.Path = pFilename;
        _player.Loop = true;
        _player.Play();
    }
}
