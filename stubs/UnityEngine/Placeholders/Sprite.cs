// Stand-in for Unity's Sprite: a region of a texture; missing art is a blank one.
namespace UnityEngine
{
    public class Sprite : Object
    {
        private readonly Texture2D m_Texture;
        private readonly Rect m_Rect;

        // The blank placeholder for art that is not there: a 1x1 clear texture.
        internal Sprite()
        {
            m_Texture = new Texture2D(1, 1);
            m_Rect = new Rect(0f, 0f, 1f, 1f);
        }

        private Sprite(Texture2D texture, Rect rect)
        {
            m_Texture = texture;
            m_Rect = rect;
        }

        // The pivot only places the sprite in a scene, which nothing draws.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite(texture, rect);
        }

        public Texture2D texture => m_Texture;

        public Rect rect => m_Rect;

        public Rect textureRect => m_Rect;
    }
}
