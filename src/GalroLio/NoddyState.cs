/*
 * Internal enum saying whether Noddy is idling or talking.
 */
using FlatBuffers;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using UnityEngine.EventSystems;
using DarkTonic.MasterAudio;
using GalroLio.Backend;

namespace GalroLio
{
    internal enum NoddyState { idling, talking }
}
