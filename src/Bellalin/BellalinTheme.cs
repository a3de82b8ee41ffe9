using UnityEngine;
using UnityEngine.UI;

namespace Bellalin
{
    public class BellalinTheme : MonoBehaviour
    {
        public ColorSet[] colorSets;

        /// <summary>
        /// Every object tagged with a set's tag takes that set's colours: a Selectable its colour
        /// block, any other Graphic the detail colour.
        /// </summary>
        public void ApplyTheme()
        {
            foreach (ColorSet set in colorSets)
            {
                foreach (GameObject go in GameObject.FindGameObjectsWithTag(set.tag))
                {
                    Selectable selectable = go.GetComponent<Selectable>();
                    if (selectable != null)
                    {
                        ColorBlock colors = selectable.colors;
                        colors.normalColor = set.normal;
                        colors.highlightedColor = set.highlighted;
                        colors.pressedColor = set.pressed;
                        colors.disabledColor = set.disabled;
                        selectable.colors = colors;
                    }
                    else if (go.GetComponent<Graphic>() != null)
                    {
                        go.GetComponent<Graphic>().color = set.detail;
                    }
                }
            }
        }
    }
}
