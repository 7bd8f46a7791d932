/*
 * Two logistics interaction modes: connect and edit.
 */
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace GalroLio
{
    public enum LogisticsInteractionType
    {
        Connect, Edit
    }
}
