/*
 * Cycles through an array of themes, applying the next one on each call.
 */
using UnityEngine;

namespace Bellalin
{
    public class ThemeToggler : MonoBehaviour
    {
        public BellalinTheme[] themes;
        private int index = 0;

        public void NextTheme()
        {
            if (themes.Length == 0) return;

            // Index starts at 0 and is incremented first, so with three themes successive calls
            // apply 1, 2, 0, 1.
            index = (index + 1) % themes.Length;
            themes[index].ApplyTheme();
        }
    }
}
