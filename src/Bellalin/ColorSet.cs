/*
 * Holds one named, tagged set of five UI colours (normal, highlighted, pressed, disabled and
 * detail). It is serializable so Unity can edit and store it, and it can be filled field by field,
 * from a colour array, or copied with Clone.
 */
using UnityEngine;
namespace Bellalin
{
    [System.Serializable]
    public class ColorSet
    {
        public string name = string.Empty;                  //ラベル
        public string tag = string.Empty;                   //タグ付け用
        public Color normal;                                //通常
        public Color highlighted;                           //選択時
        public Color pressed;                               //押下時
        public Color disabled;                              //押下無効
        public Color detail;                                //デザイン

        public ColorSet() { }
        public ColorSet(string name, string tag, Color normal, Color highlighted, Color pressed, Color disabled, Color detail)
        {
            this.name = name;
            this.tag = tag;
            this.normal = normal;
            this.highlighted = highlighted;
            this.pressed = pressed;
            this.disabled = disabled;
            this.detail = detail;

            return;
        }

        //########################################################################
        // Initialized By Color Array

        public ColorSet(Color[] colors)
        {
            // If the array has fewer than five colours, every colour keeps its default value.
            // Elements past index 4 are ignored, and name and tag stay empty.
            if (colors.Length >= 5)
            {
                this.normal         = colors[0];
                this.highlighted    = colors[1];
                this.pressed        = colors[2];
                this.disabled       = colors[3];
                this.detail         = colors[4];
            }

            return;
        }

        //########################################################################

        public ColorSet Clone()
        {
            // Makes a shallow copy; Color is a struct and strings are immutable, so changing the
            // copy's fields leaves the original untouched.
            return this.MemberwiseClone() as ColorSet;
        }
    }
}
