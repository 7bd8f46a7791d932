// Stand-in for Unity's WWW: reads file:// URLs at once; any other URL ends with an error.
using System;
using System.IO;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        private readonly byte[] m_Bytes;

        public WWW(string url)
        {
            if (url.StartsWith("file://", StringComparison.Ordinal))
            {
                string path = "/" + url.Substring("file://".Length).TrimStart('/');
                try
                {
                    m_Bytes = File.ReadAllBytes(path);
                }
                catch (Exception e)
                {
                    error = e.Message;
                }
            }
            else
            {
                error = "Only file:// URLs can be read here: " + url;
            }
        }

        public override bool keepWaiting
        {
            get { return false; }
        }

        public string error { get; private set; }

        // A blank placeholder texture: images are not decoded.
        public Texture2D texture
        {
            get { return (Texture2D)Placeholders.Create(typeof(Texture2D)); }
        }
    }
}
