/*
 * Identifies an info item by its object type and a date, and compares two identifiers field by
 * field.
 */
using System;
using TMPro;
using GalroLio.Utilities;
using GalroLio.Assets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using GalroLio.GUI;

namespace GalroLio
{
    public readonly struct InfoItemIdentifier
    {
        public readonly ObjectTypeManifestData Type;
        public readonly System.DateTime Date;

        /// <summary>
        /// Two identifiers are equal only when the types match, using the type's own == operator,
        /// and the dates match.
        /// </summary>
        public static bool operator==(InfoItemIdentifier idA, InfoItemIdentifier idB)
        {
            return idA.Type == idB.Type && idA.Date == idB.Date;
        }

        public static bool operator!=(InfoItemIdentifier idA, InfoItemIdentifier idB)
        {
            return !(idA == idB);
        }
    }
}
