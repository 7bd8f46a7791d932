/*
 * Internal enum that picks the news room camera shot, either wide or medium.
 */
using UnityEngine;
using UnityEngine.Video;
using DarkTonic.MasterAudio;

namespace GalroLio
{
    internal enum NewsRoomCameraView { wideShot, mediumShot }
}
