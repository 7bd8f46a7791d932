using System;
using System.Linq;
using System.Reflection;
using GalroLio.GUI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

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
        /// The prefab asset holding T as the game's would hold it: what the prefab builder makes, plus what it
        /// can't: texts (TMP_Text is abstract, so those fields stay empty) and the Image of each button's outline
        /// ripple.
        /// </summary>
        public static T Build<T>() where T : Component
        {
            GameObject prefab = EngineHost.BuildPrefab(typeof(RectTransform), typeof(T));
            foreach (Transform ripple in prefab.GetComponentsInChildren<Transform>(true).Where(t => t.name == "_outlineBorderRect"))
            {
                ripple.gameObject.AddComponent<Image>();
            }
            foreach (MonoBehaviour behaviour in prefab.GetComponentsInChildren<MonoBehaviour>(true))
            {
                for (Type type = behaviour.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.DeclaredOnly))
                    {
                        if (field.FieldType == typeof(TMP_Text) && field.GetValue(behaviour) == null)
                        {
                            var text = new GameObject(field.Name, typeof(RectTransform)).AddComponent<TextMeshProUGUI>();
                            text.transform.SetParent(behaviour.transform);
                            field.SetValue(behaviour, text);
                        }
                    }
                }
            }
            return prefab.GetComponent<T>();
        }

        /// <summary>
        /// An instance of the prefab holding T.
        /// </summary>
        public static T Instantiate<T>() where T : Component
        {
            return UnityEngine.Object.Instantiate(Build<T>());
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
