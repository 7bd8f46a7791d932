/*
 * Says whether the menu shows the main menu or the campaign map.
 */
using GalroLio.Backend;
using GalroLio.Console;
using UnityEngine;
using FlatBuffers;
using UnityEngine.SceneManagement;

namespace GalroLio
{
    public enum MenuMapState
    {
        MainMenu,
        CampaignMap,
    }
}
