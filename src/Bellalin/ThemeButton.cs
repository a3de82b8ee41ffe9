/*
 * Applies the assigned theme each time the Button on the same GameObject is clicked.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bellalin
{
    [RequireComponent(typeof(Button))]
    public class ThemeButton : MonoBehaviour
    {
        public BellalinTheme theme;

        private void Awake()
        {
            // Theme is checked for null at click time, so it may be assigned after Awake.
            GetComponent<Button>().onClick.AddListener(() => { if (theme != null) theme.ApplyTheme(); });

            return;
        }

    }
}
