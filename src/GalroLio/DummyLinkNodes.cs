/*
 * Unity component that holds a start link-node prefab and a list of end link-node prefabs, both
 * assigned in the inspector.
 */
using System.Collections.Generic;
using System.Resources;
using GalroLio.Assets;
using GalroLio.Backend;
using GalroLio.Utilities;
using UnityEngine;

namespace GalroLio
{
    public class DummyLinkNodes : MonoBehaviour
    {
        public LogisticsLinkNode LinkNodeStartPrefab;
        public List<LogisticsLinkNode> LinkNodeEndPrefabs;
    }
}
