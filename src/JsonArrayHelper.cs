/*
 * Serializes arrays with Unity's JsonUtility by wrapping them in a serializable holder struct and
 * unwrapping them again.
 */
using System;
using UnityEngine;

public struct JsonArrayHelper
{
    /// <summary>
    /// The JSON this writes and reads is an object with a single field, Array, which holds the
    /// elements.
    /// </summary>
    [Serializable]
    private struct ArrayHolder<ArrayClass>
    {
        public ArrayClass[] Array;

        public ArrayHolder(ArrayClass[] array)
        {
            Array = array;
        }
    }

    public static string ToJson<ArrayClass>(ArrayClass[] array, bool prettyprint = false)
    {
        ArrayHolder<ArrayClass> arrayHolder = new ArrayHolder<ArrayClass>(array);
        return JsonUtility.ToJson(arrayHolder, prettyprint);
    }

    public static ArrayClass[] FromJson<ArrayClass>(string jsonString)
    {
        ArrayHolder<ArrayClass> arrayholder = JsonUtility.FromJson<ArrayHolder<ArrayClass>>(jsonString);
        return arrayholder.Array;
    }
}
