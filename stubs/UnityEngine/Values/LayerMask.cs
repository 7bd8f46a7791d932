// Stand-in for Unity's engine core (UnityEngine.CoreModule): LayerMask, knowing only Unity's built-in layers.
namespace UnityEngine
{
    public struct LayerMask
    {
        private static readonly string[] BuiltinLayers = { "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI" };

        private int m_Mask;

        public int value
        {
            get => m_Mask;
            set => m_Mask = value;
        }

        public static implicit operator int(LayerMask mask)
        {
            return mask.m_Mask;
        }

        public static implicit operator LayerMask(int intVal)
        {
            LayerMask mask;
            mask.m_Mask = intVal;
            return mask;
        }

        // The project's own layer names are not known here: they give -1, as an unknown name does in Unity.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < BuiltinLayers.Length; i++)
            {
                if (BuiltinLayers[i] != null && BuiltinLayers[i] == layerName)
                {
                    return i;
                }
            }
            return -1;
        }

        public static int GetMask(params string[] layerNames)
        {
            int mask = 0;
            foreach (string name in layerNames)
            {
                int layer = NameToLayer(name);
                if (layer != -1)
                {
                    mask |= 1 << layer;
                }
            }
            return mask;
        }
    }
}
