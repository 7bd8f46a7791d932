/*
 * Draws a DomainSize by DomainSize square grid of lines on the y = 0 plane with immediate-mode GL
 * each time the object renders. The grid is centred on the floored x and z of CenterPosition, and
 * that centre is passed to CoordinatesIndicator. The line material is static and created lazily,
 * so all instances share one colour, set through SetGrid; an alpha of 0 deactivates the object
 * instead.
 */
using UnityEngine;

public class InfiniteGridRenderer : MonoBehaviour
{
    public Transform CenterPosition;
    
    [Range(0.1f, 10f)]
    public float TileSize = 1f;
    [Range(100f, 10000f)]
    public int DomainSize = 20;

    public CoordinatesIndicator CoordinatesIndicator;
    
    private static Material lineMaterial;

    /// <summary>
    /// Unity calls this after a camera has rendered the scene, so the lines are drawn on top of
    /// that frame.
    /// </summary>
    private  void OnRenderObject()
    {
        RenderGrid();
    }
    
    private void RenderGrid()
    {
        if (CenterPosition == null)
        {
            return;
        }
        
        // flooring snaps the grid to whole units, so it moves in steps and does not slide with
        // fractional movement.
        Vector3 centerPosition = new Vector3(Mathf.Floor(CenterPosition.position.x), 0, Mathf.Floor(CenterPosition.position.z));
        this.CoordinatesIndicator.UpdateCoordinates(centerPosition);
        
        CreateLineMaterial();
        
        // for example TileSize 1, DomainSize 20 and centre x 5 give -10 + 5 + 0.5 = -4.5, and each
        // line runs to 15.5.
        float lineStartPos = TileSize * -0.5f*DomainSize + centerPosition.x + 0.5f * TileSize;
        float y = TileSize * -0.5f*DomainSize + centerPosition.z + 0.5f*TileSize;
     
        lineMaterial.SetPass(0);
        GL.Begin(GL.LINES);

        // DomainSize + 1 lines are needed so that both outer edges are drawn; this loop draws
        // lines along x at increasing z.
        for (int i = 0; i < DomainSize + 1; i++)
        {
            GL.Vertex3(lineStartPos,0,y);
            GL.Vertex3(lineStartPos + TileSize * DomainSize,0,y);
            y += TileSize;
        }

        // reset because the first loop advanced y; this loop draws lines along z at increasing x.
        lineStartPos = TileSize * -0.5f*DomainSize + centerPosition.x + 0.5f*TileSize;
        y = TileSize * -0.5f*DomainSize + centerPosition.z + 0.5f*TileSize;
        
        for (int i = 0; i < DomainSize + 1; i++)
        {
            GL.Vertex3(lineStartPos,0,y);
            GL.Vertex3(lineStartPos,0,y + TileSize * DomainSize);
            lineStartPos += TileSize;
        }
     
        GL.End();
    }
    
    private static void CreateLineMaterial()
    {
        // a destroyed Unity object also tests false here.
        if (!lineMaterial)
        {
            // Unity has a built-in shader that is useful for drawing simple colored things.
            Shader shader = Shader.Find("Hidden/Internal-Colored");
            lineMaterial = new Material(shader);
            // HideAndDontSave keeps the material out of the hierarchy, out of saved scenes and
            // from being unloaded with the scene.
            lineMaterial.hideFlags = HideFlags.HideAndDontSave;
            // Turn on alpha blending
            lineMaterial.SetInt("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
            lineMaterial.SetInt("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
            // Turn off backface culling and depth writes
            lineMaterial.SetInt("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
            lineMaterial.SetInt("_ZWrite", 0);
            lineMaterial.color = new Color(1f, 1f, 1f, 0.25f);
        }
    }

    public void SetGrid(bool enable)
    {
        gameObject.SetActive(enable);
    }

    public void SetGrid(float r, float g, float b, float a)
    {
        SetGrid(new Color(r, g, b, a));
    }

    public void SetGrid(Color color)
    {
        // an alpha of 0 deactivates the object instead of drawing invisible lines; any other alpha
        // reactivates it if needed.
        if (color.a == 0f)
        {
            gameObject.SetActive(false);
        }
        else if (!gameObject.activeSelf)
        {
            gameObject.SetActive(true);
        }

        CreateLineMaterial();
        lineMaterial.color = color;
    }
}
