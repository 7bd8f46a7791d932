/*
 * Lazily creates a single error bubble from a prefab under this object, reuses it for every later
 * message, and hides it on any key press.
 */
using UnityEngine;



public class ErrorBubbleSpawner : MonoBehaviour
{
    [SerializeField] private ErrorBubble ErrorBubblePrefab;
    private ErrorBubble _errorBubbleInstance;

    [SerializeField] private float MessageOffset = 50f;

    public void ShowError(string error)
    {
        // The bubble is built and sized once, so changing MessageOffset later does not resize it.
        if (_errorBubbleInstance == null)
        {
            _errorBubbleInstance = Instantiate(ErrorBubblePrefab);
            _errorBubbleInstance.transform.SetParent(transform, false);

            var rt = _errorBubbleInstance.GetComponent<RectTransform>();
            // MessageOffset sets the bubble's height and leaves its prefab width unchanged.
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, MessageOffset);
            rt.anchoredPosition = Vector2.zero;
        }

        _errorBubbleInstance.gameObject.SetActive(true);
        _errorBubbleInstance.SetText(error);
    }

    public void HideError()
    {
        if (_errorBubbleInstance)
        {
            _errorBubbleInstance.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        // Any key press hides the bubble; it stays hidden until ShowError runs again.
        if (Input.anyKeyDown)
        {
            HideError();
        }
    }
}
