using UnityEngine;

namespace GalroLio
{
    /// <summary>
    /// Gives a behaviour one shared instance, made on first use on an object of its own that
    /// survives scene loads.
    /// </summary>
    public class GenericSingletonBehaviour<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T _instance;

        public static T Instance
        {
            get
            {
                // A destroyed instance compares equal to null, so it is replaced.
                if (_instance == null)
                {
                    var singletonObject = new GameObject(typeof(T).Name);
                    DontDestroyOnLoad(singletonObject);
                    _instance = singletonObject.AddComponent<T>();
                }

                return _instance;
            }
        }
    }
}
