// Stand-in for Unity's Resources: there are no asset files, so nothing is found.
namespace UnityEngine
{
    public static class Resources
    {
        public static T Load<T>(string path) where T : Object
        {
            return null;
        }
    }
}
