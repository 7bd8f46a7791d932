// Stand-in for Unity's engine core (UnityEngine.CoreModule): LayerMask, with the layer table of the project settings:
// Unity's built-in layers and the project's own ones that the code names.
namespace UnityEngine
{
    public struct LayerMask
    {
        // By layer number: 0-5 Unity's, from 8 the project's (what the mouse picks in the world: objects and characters).
        private static readonly string[] Layers =
        {
            "Default", "TransparentFX", "Ignore Raycast", null, "Water", "UI", null, null, "MouseInteraction", "MouseInteractionCharacter"
        };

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

        // An unknown name gives -1.
        public static int NameToLayer(string layerName)
        {
            for (int i = 0; i < Layers.Length; i++)
            {
                if (Layers[i] != null && Layers[i] == layerName)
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
