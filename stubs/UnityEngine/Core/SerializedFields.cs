// Stand-in for Unity's serializer rules: which fields Instantiate, the prefab builder and JsonUtility copy or fill.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Cache = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_EngineAssembly = typeof(Object).Assembly;

        // The engine's own bookkeeping, which Instantiate handles itself.
        private static bool IsCoreType(Type type)
        {
            return type == typeof(Object) || type == typeof(Component) || type == typeof(Behaviour) || type == typeof(MonoBehaviour)
                || type == typeof(ScriptableObject) || type == typeof(GameObject) || type == typeof(Transform) || type == typeof(RectTransform);
        }

        // Unity's rule: instance fields, public or [SerializeField], not [NonSerialized], not readonly, of a type
        // Unity serializes. Fields of the engine stand-in's own types count whenever their type is serializable
        // (Unity keeps that state natively).
        internal static FieldInfo[] Of(Type type)
        {
            FieldInfo[] fields;
            if (s_Cache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object) && !IsCoreType(t); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsInitOnly || field.IsDefined(typeof(NonSerializedAttribute), false) || !IsSerializableType(field.FieldType))
                    {
                        continue;
                    }
                    if (field.IsPublic || HasSerializeField(field) || t.Assembly == s_EngineAssembly)
                    {
                        list.Add(field);
                    }
                }
            }
            fields = list.ToArray();
            s_Cache[type] = fields;
            return fields;
        }

        // Only public or [SerializeField] fields, as an asset would have them.
        internal static bool IsDeclaredSerialized(FieldInfo field)
        {
            return field.IsPublic || HasSerializeField(field);
        }

        private static bool HasSerializeField(FieldInfo field)
        {
            foreach (object attribute in field.GetCustomAttributes(false))
            {
                if (attribute.GetType().Name == "SerializeField")
                {
                    return true;
                }
            }
            return false;
        }

        internal static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetArrayRank() == 1 ? type.GetElementType() : null;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                return type.GetGenericArguments()[0];
            }
            return null;
        }

        internal static bool IsSerializableType(Type type)
        {
            Type element = ElementType(type);
            if (element != null)
            {
                return ElementType(element) == null && IsSerializableType(element);
            }
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsPointer || type.IsInterface || type.IsAbstract || typeof(Delegate).IsAssignableFrom(type) || type.IsGenericTypeDefinition)
            {
                return false;
            }
            if (type.IsValueType)
            {
                // Unity does not serialize Nullable<T>, though the runtime marks it [Serializable].
                return type.Assembly == s_EngineAssembly || (type.IsDefined(typeof(SerializableAttribute), false) && Nullable.GetUnderlyingType(type) == null);
            }
            return type.IsDefined(typeof(SerializableAttribute), false) && type.Assembly != typeof(object).Assembly;
        }

        // A new instance of a [Serializable] class or struct, by its parameterless constructor when it has one.
        internal static object NewInstance(Type type)
        {
            if (type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
