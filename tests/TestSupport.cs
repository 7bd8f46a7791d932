using System.Reflection;
using GalroLio.GUI;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Tests
{
    /// <summary>
    /// The private fields of the game's objects that a scene or prefab asset would fill, and that tests read or fill
    /// in its place. Only fields declared on the object's own type are found.
    /// </summary>
    internal static class Fields
    {
        private const BindingFlags Private = BindingFlags.Instance | BindingFlags.NonPublic;

        public static T Get<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Private).GetValue(owner);
        }

        public static void Set(object owner, string name, object value)
        {
            owner.GetType().GetField(name, Private).SetValue(owner, value);
        }
    }

    internal static class Prefabs
    {
        /// <summary>
        /// An instance of a UI prefab holding T, built as the prefab builder does; the outline ripple of each button
        /// is an Image, as in the game's button prefab.
        /// </summary>
        public static T Instantiate<T>() where T : Component
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(T));
            foreach (GUIButton button in prefab.GetComponentsInChildren<GUIButton>(true))
            {
                Fields.Get<RectTransform>(button, "_outlineBorderRect").gameObject.AddComponent<UnityEngine.UI.Image>();
            }
            return Object.Instantiate(prefab).GetComponent<T>();
        }
    }

    internal static class Buttons
    {
        /// <summary>
        /// What the input module does when the left button clicks a button.
        /// </summary>
        public static void Click(GUIButton button)
        {
            button.OnPointerClick(new PointerEventData(EventSystem.current) { button = PointerEventData.InputButton.Left });
        }
    }
}
