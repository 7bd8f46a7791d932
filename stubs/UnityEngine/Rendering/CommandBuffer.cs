// Stand-in for Unity's UnityEngine.Rendering: command buffers record nothing, as nothing is drawn.
namespace UnityEngine.Rendering
{
    public enum BlendMode
    {
        SrcAlpha = 5,
        OneMinusSrcAlpha = 10,
    }

    public enum CullMode
    {
        Off = 0,
    }

    public struct RenderTargetIdentifier
    {
        private readonly int m_NameID;

        public RenderTargetIdentifier(int nameID)
        {
            m_NameID = nameID;
        }

        public static implicit operator RenderTargetIdentifier(int nameID)
        {
            return new RenderTargetIdentifier(nameID);
        }
    }

    public class CommandBuffer
    {
        public void GetTemporaryRT(int nameID, int width, int height, int depthBuffer, FilterMode filter, RenderTextureFormat format, RenderTextureReadWrite readWrite, int antiAliasing)
        {
        }

        public void ReleaseTemporaryRT(int nameID)
        {
        }

        public void SetRenderTarget(RenderTargetIdentifier rt)
        {
        }

        public void ClearRenderTarget(bool clearDepth, bool clearColor, Color backgroundColor)
        {
        }

        public void DrawRenderer(Renderer renderer, Material material, int submeshIndex, int shaderPass)
        {
        }
    }
}
