/*
 * Marks a metric's direction as normal (0) or reversed (1).
 */
using GalroLio.GoodCompanion;
using UnityEngine.UI;
using TMPro;
using UnityEngine;

namespace GalroLio.GUI
{
    public enum MetricDirection
    {
        Normal = 0,
        Reverse = 1,
    }
}
