using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Draws an L-shaped or straight line from this rect's local origin to the nearest point on the
/// target panel, and hides it while the panel overlaps the origin.
/// </summary>
public class GUIConnectorLine : MonoBehaviour
{
    private RectTransform _rt;
    [SerializeField] private Image _cornerImage;
    [SerializeField] private RectTransform _straightImage;

    [SerializeField] private GameObject[] _connectorParts;

    [SerializeField] private RectTransform _screenSpaceTargetFrame;

    [SerializeField] private Image _worldSpaceTargetCircle;

    [SerializeField] private float _minPanelCornerDistance;

    [SerializeField] private float _thickness;
    private RectTransform _cornerRect;

    [SerializeField] private RectTransform _targetPanel;

    /// <param name="targetPanel"> the target rect, e.g. GUIWindow.WindowBackground</param>
    public void Initialize(RectTransform targetPanel)
    {
        _targetPanel = targetPanel;

        _rt = GetComponent<RectTransform>();
        // Initialize must run before DoLateUpdate, since both cached rects are only assigned here.
        _cornerRect = _cornerImage.GetComponent<RectTransform>();
    }

    /// <summary>
    /// this calculates the offsets of the connector line images
    /// </summary>
    public void DoLateUpdate()
    {
        // target position in local space
        Vector2 localTargetPos = _rt.InverseTransformPoint(_targetPanel.TransformPoint(_targetPanel.rect.center));

        // target rect bounding box in local space
        Vector2 worldMin = _rt.InverseTransformPoint(_targetPanel.TransformPoint(_targetPanel.rect.min));
        // Panel min and max corners in this rect's local space, so the origin (the marker) is the
        // reference point for all later maths.
        Vector2 worldMax = _rt.InverseTransformPoint(_targetPanel.TransformPoint(_targetPanel.rect.max));


        // check if the target panel is inside the rect
        bool targetPanelOutsideRect = !(worldMin.x < _thickness && worldMin.y < _thickness && worldMax.x > -_thickness &&
                                        worldMax.y > -_thickness);


        // turn the UI components on or off
        for (int i = 0; i < _connectorParts.Length; i++)
        {
            // Every connector part is hidden when the panel covers the origin within the line
            // thickness.
            _connectorParts[i].SetActive(targetPanelOutsideRect);
        }

        if (!targetPanelOutsideRect)
        {
            return;
        }

        // the connector line edge2 is always located on the nearest target panel corner


        // target panel corner that is nearest to the connector edge2
        Vector2 targetPanelIntersection = Vector2.Min(Vector2.Max(Vector2.zero, worldMin), worldMax);

        // edges of the connector line (for min/max calc)
        Vector2 edge1 = Vector2.zero;

        // add line/edge pos thickness
        edge1.x += (localTargetPos.x < 0) ? _thickness * 0.5f : -_thickness * 0.5f;
        // Shifts edge1 half a thickness towards the target so the line starts centred on the
        // marker.
        edge1.y += (localTargetPos.y < 0) ? _thickness * 0.5f : -_thickness * 0.5f;


        // corner edge aligned on horizontal or vertical axis
        // calculate edge2 position. line corner usually on a horizontal or vertical axis
        if (Mathf.Abs(targetPanelIntersection.x) > Mathf.Abs(targetPanelIntersection.y))
        {
            // vertical line

            // top or bottom y offset. add some x-offset based on the corner image width
            targetPanelIntersection.y = Mathf.Min(
                Mathf.Max(targetPanelIntersection.y, worldMin.y + _minPanelCornerDistance),
                worldMax.y - _minPanelCornerDistance);

            // Mirrors the corner sprite so its bend faces the marker. Sign(0) is 1, so a zero axis
            // counts as positive.
            _cornerRect.localScale = new Vector2(-Mathf.Sign(targetPanelIntersection.x), Mathf.Sign(targetPanelIntersection.y));
        }
        else
        {
            // horizontal line

            // left or right x offset
            targetPanelIntersection.x = Mathf.Min(
                Mathf.Max(targetPanelIntersection.x, worldMin.x + _minPanelCornerDistance),
                worldMax.x - _minPanelCornerDistance);

            // Same mirroring with the axes flipped, because here the corner runs horizontally
            // first.
            _cornerRect.localScale = new Vector2(Mathf.Sign(targetPanelIntersection.x), -Mathf.Sign(targetPanelIntersection.y));
        }


        // edge2 corner edgecase. horizontal or vertical line, depending on where edge 2 lies
        // use straight (simpler) line image
        bool edgeCaseActive = Mathf.Abs(targetPanelIntersection.x) < _cornerImage.preferredWidth
                              || Mathf.Abs(targetPanelIntersection.y) < _cornerImage.preferredHeight;

        // When either distance is smaller than the corner sprite, the bend cannot fit, so a
        // straight image is used instead.
        _cornerImage.gameObject.SetActive(!edgeCaseActive);
        _straightImage.gameObject.SetActive(edgeCaseActive);

        // edge case: adjust edge positions to a straight line and skip the rest
        if (edgeCaseActive)
        {
            if (Mathf.Abs(targetPanelIntersection.x) < Mathf.Abs(targetPanelIntersection.y))
            {
                // Moves edge2 onto edge1's axis so the rectangle between them becomes a thin bar
                // of thickness width.
                targetPanelIntersection.x = -edge1.x; // set edge1 to be horizontal with edge2.Y
            }
            else
            {
                targetPanelIntersection.y = -edge1.y;
            }

            Vector2 straightMin = Vector2.Min(edge1, targetPanelIntersection);
            Vector2 straightMax = Vector2.Max(edge1, targetPanelIntersection);

            _straightImage.offsetMin = straightMin;
            _straightImage.offsetMax = straightMax;
            return;
        }




        // default case with image corner
        Vector2 calculatedMin = Vector2.Min(edge1, targetPanelIntersection);
        Vector2 calculatedMax = Vector2.Max(edge1, targetPanelIntersection);

        // offsetMin/Max is used because this.anchorMin/Max is buggy when using a canvas root with "LosslessScaleCanvas"
        _cornerRect.offsetMin = calculatedMin;
        // The corner image is stretched between the two edges, with the sprite scale choosing
        // which corner it bends through.
        _cornerRect.offsetMax = calculatedMax;
    }



    public void SetScreenSpaceMode(RectTransform target)
    {
        _worldSpaceTargetCircle.enabled = false;
        _screenSpaceTargetFrame.gameObject.SetActive(true);
        // Converts the target's size through world space so the frame matches it even when the two
        // have different scales.
        _screenSpaceTargetFrame.sizeDelta = _screenSpaceTargetFrame.InverseTransformVector(target.TransformVector(target.sizeDelta));
    }
}
