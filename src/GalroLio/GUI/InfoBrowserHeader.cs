/*
 * Shows a name, a subtitle and an icon as a shared header, and hides it again. The material area
 * calls Activate each time it displays a material.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace GalroLio.GUI
{
    public class InfoBrowserHeader : MonoBehaviour
    {
        [SerializeField] Image _icon = default;
        [SerializeField] TMP_Text _name = default;
        [SerializeField] TMP_Text _subtitle = default;

        public void Activate(string name, string subtitle, Sprite icon)
        {
            _name.text = name;
            _subtitle.text = subtitle;
            _icon.sprite = icon;
            gameObject.SetActive(true);
        }

        public void Deactivate()
        {
            gameObject.SetActive(false);
        }
    }
}
