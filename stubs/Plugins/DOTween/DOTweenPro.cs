// Stand-in for DOTween Pro (DG.Tweening): DOText on TextMeshPro text and the DOTweenAnimation component's DORestart.
using TMPro;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensionsTMPText
    {
        // Writes the new text over the old one character by character: at each moment the first part of the new text,
        // then the rest of the old.
        public static Tweener DOText(this TMP_Text target, string endValue, float duration)
        {
            return TweenManager.Add(new ValueTweener<string>(target, () => target.text ?? "", v => target.text = v, endValue ?? "", duration, (start, end, t) =>
            {
                int shown = (int)System.Math.Round(end.Length * System.Math.Max(0f, System.Math.Min(1f, t)));
                return end.Substring(0, shown) + (start.Length > shown ? start.Substring(shown) : "");
            }));
        }
    }

    // A tween set up in the editor on its GameObject. There are no such settings here, so it makes no tween of its own;
    // DORestart restarts the tweens that target its GameObject, as the product does.
    public class DOTweenAnimation : MonoBehaviour
    {
        public void DORestart()
        {
            TweenManager.Restart(gameObject);
        }
    }
}
