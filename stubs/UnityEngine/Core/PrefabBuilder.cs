// Stand-in for what scene and prefab assets would hold: fills serialized fields the plainest way. A string becomes "",
// a list or array empty (an array the code sizes gets an object for each entry), a [Serializable] class a new
// instance, a Component a child object carrying it, a GameObject a child object, a ScriptableObject a new instance,
// art a blank placeholder; each field its own object, to a small depth, and a field whose type is already being built
// above it points at that one. Then OnAfterDeserialize.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class PrefabBuilder
    {
        // Object fields are made down to this depth; deeper ones stay null.
        private const int MaxObjectDepth = 5;
        private const int MaxDepth = 10;

        private readonly List<object> m_Building = new List<object>();

        internal static GameObject Build(Type[] componentTypes)
        {
            Engine.Suspend();
            try
            {
                string name = componentTypes.Length > 0 ? componentTypes[0].Name : "Prefab";
                GameObject gameObject = new GameObject(name, null, Array.IndexOf(componentTypes, typeof(RectTransform)) >= 0);
                foreach (Type type in componentTypes)
                {
                    gameObject.AddComponent(type);
                }
                new PrefabBuilder().FillGameObject(gameObject, 0);
                return gameObject;
            }
            finally
            {
                Engine.Resume();
            }
        }

        internal static void Fill(GameObject gameObject)
        {
            Engine.Suspend();
            try
            {
                new PrefabBuilder().FillGameObject(gameObject, 0);
            }
            finally
            {
                Engine.Resume();
            }
        }

        private void FillGameObject(GameObject gameObject, int depth)
        {
            foreach (Component component in gameObject.m_Components.ToArray())
            {
                if (!(component is Transform) && !component.m_Destroyed)
                {
                    FillObject(component, gameObject, depth);
                }
            }
        }

        private void FillObject(object target, GameObject owner, int depth)
        {
            m_Building.Add(target);
            foreach (FieldInfo field in SerializedFields.Of(target.GetType()))
            {
                if (!SerializedFields.IsDeclaredSerialized(field))
                {
                    continue;
                }
                object current = field.GetValue(target);
                object value = Make(field.FieldType, current, owner, field.Name, depth);
                if (!ReferenceEquals(value, current) || field.FieldType.IsValueType)
                {
                    field.SetValue(target, value);
                }
            }
            m_Building.RemoveAt(m_Building.Count - 1);
            ISerializationCallbackReceiver receiver = target as ISerializationCallbackReceiver;
            if (receiver != null)
            {
                receiver.OnAfterDeserialize();
            }
        }

        private object Make(Type type, object current, GameObject owner, string name, int depth)
        {
            if (type == typeof(string))
            {
                return current ?? "";
            }
            Type element = SerializedFields.ElementType(type);
            if (element != null)
            {
                Array sized = current as Array;
                for (int i = 0; sized != null && typeof(Object).IsAssignableFrom(element) && i < sized.Length; i++)
                {
                    if (sized.GetValue(i) == null)
                    {
                        sized.SetValue(MakeObject(element, owner, name + " (" + i + ")", depth), i);
                    }
                }
                return current ?? (type.IsArray ? Array.CreateInstance(element, 0) : Activator.CreateInstance(type));
            }
            if (type.IsPrimitive || type.IsEnum)
            {
                return current;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                Object existing = current as Object;
                if ((object)existing != null && !existing.m_Destroyed)
                {
                    return current;
                }
                return MakeObject(type, owner, name, depth);
            }
            if (depth >= MaxDepth)
            {
                return current;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == typeof(Object).Assembly)
                {
                    return current;
                }
                FillObject(current, owner, depth + 1);
                return current;
            }
            object instance = current ?? SerializedFields.NewInstance(type);
            FillObject(instance, owner, depth + 1);
            return instance;
        }

        private Object MakeObject(Type type, GameObject owner, string name, int depth)
        {
            for (int i = m_Building.Count - 1; i >= 0; i--)
            {
                object building = m_Building[i];
                if (building is Object && (building.GetType() == type || (type.IsAbstract && type.IsInstanceOfType(building))))
                {
                    return (Object)building;
                }
            }
            if (depth >= MaxObjectDepth || type.IsAbstract)
            {
                return null;
            }
            if (type == typeof(GameObject))
            {
                return NewChild(owner, name, owner.transform is RectTransform);
            }
            if (typeof(Transform).IsAssignableFrom(type))
            {
                return NewChild(owner, name, type == typeof(RectTransform)).transform;
            }
            if (typeof(Component).IsAssignableFrom(type))
            {
                GameObject child = NewChild(owner, name, owner.transform is RectTransform);
                Component component = child.AddComponent(type);
                FillGameObject(child, depth + 1);
                return component;
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type))
            {
                ScriptableObject instance = ScriptableObject.CreateInstance(type);
                instance.name = name;
                FillObject(instance, owner, depth + 1);
                return instance;
            }
            return Placeholders.Create(type);
        }

        private static GameObject NewChild(GameObject owner, string name, bool rectTransform)
        {
            GameObject child = new GameObject(name, null, rectTransform);
            child.transform.SetParent(owner.transform, false);
            return child;
        }
    }
}
