// Stand-in for Unity's materials and shaders: property values are kept; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Shader : Object
    {
        private static readonly Dictionary<string, int> PropertyIds = new Dictionary<string, int>();
        private static readonly Dictionary<int, object> GlobalValues = new Dictionary<int, object>();

        // Every shader is found: a placeholder that draws nothing.
        public static Shader Find(string name)
        {
            return new Shader();
        }

        // Each name gets its own id, the same for the whole run.
        public static int PropertyToID(string name)
        {
            if (!PropertyIds.TryGetValue(name, out int id))
            {
                id = PropertyIds.Count + 1;
                PropertyIds.Add(name, id);
            }
            return id;
        }

        public static void SetGlobalFloat(string name, float value)
        {
            GlobalValues[PropertyToID(name)] = value;
        }

        public static void SetGlobalMatrix(string name, Matrix4x4 value)
        {
            GlobalValues[PropertyToID(name)] = value;
        }
    }

    public class Material : Object
    {
        private readonly Shader m_Shader;

        // Replaced, never changed in place, so a copy made by cloning the object does not share changes.
        private Dictionary<int, object> m_Values = new Dictionary<int, object>();

        // The blank placeholder for a material that is not there.
        internal Material()
        {
        }

        public Material(Shader shader)
        {
            m_Shader = shader;
        }

        public Material(Material source)
        {
            m_Shader = source.m_Shader;
            m_Values = source.m_Values;
        }

        public Color color
        {
            get => GetColor("_Color");
            set => SetColor("_Color", value);
        }

        public Texture mainTexture
        {
            get => m_Values.TryGetValue(Shader.PropertyToID("_MainTex"), out object value) ? value as Texture : null;
            set => Set(Shader.PropertyToID("_MainTex"), value);
        }

        // The placeholder shader has no property list: a property is there once a value was set.
        public bool HasProperty(string name)
        {
            return m_Values.ContainsKey(Shader.PropertyToID(name));
        }

        public void SetFloat(string name, float value)
        {
            Set(Shader.PropertyToID(name), value);
        }

        public void SetInt(string name, int value)
        {
            Set(Shader.PropertyToID(name), value);
        }

        public void SetInt(int nameID, int value)
        {
            Set(nameID, value);
        }

        public void SetColor(string name, Color value)
        {
            Set(Shader.PropertyToID(name), value);
        }

        public Color GetColor(string name)
        {
            return m_Values.TryGetValue(Shader.PropertyToID(name), out object value) && value is Color c ? c : new Color(0f, 0f, 0f, 0f);
        }

        // No pass is drawn; the call succeeds.
        public bool SetPass(int pass)
        {
            return true;
        }

        private void Set(int nameID, object value)
        {
            m_Values = new Dictionary<int, object>(m_Values) { [nameID] = value };
        }
    }

    public sealed class MaterialPropertyBlock
    {
        private readonly Dictionary<int, object> m_Values = new Dictionary<int, object>();

        public void SetFloat(string name, float value)
        {
            m_Values[Shader.PropertyToID(name)] = value;
        }

        public void SetColor(string name, Color value)
        {
            m_Values[Shader.PropertyToID(name)] = value;
        }
    }
}
