// Stand-in for art that is not here: a blank object of the asked type.
using System;
using System.Reflection;

namespace UnityEngine
{
    internal static class Placeholders
    {
        // By the parameterless constructor, or (for textures) a 2x2 one; null when the type has neither.
        internal static Object Create(Type type)
        {
            if (type.IsAbstract)
            {
                return null;
            }
            Object created = null;
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                created = (Object)Activator.CreateInstance(type, true);
            }
            else if (type.GetConstructor(new[] { typeof(int), typeof(int) }) != null)
            {
                created = (Object)Activator.CreateInstance(type, 2, 2);
            }
            if ((object)created != null)
            {
                created.name = "";
            }
            return created;
        }
    }
}
