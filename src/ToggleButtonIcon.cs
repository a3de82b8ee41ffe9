/*
 * Swaps the Image sprite between onIcon and offIcon to match the Toggle's state.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Image))]
[RequireComponent(typeof(Toggle))]
public class ToggleButtonIcon : MonoBehaviour {

    public Sprite onIcon;
    public Sprite offIcon;

    private Toggle toggleButton;

    void Start ()
    {
        toggleButton = this.GetComponent <Toggle> ();
        toggleButton.onValueChanged.AddListener (Click);
        // Sets the icon once at start, because the listener fires only on later changes.
        SetIcon ();
    }

    public void Click (bool newValue)
    {
        SetIcon();
    }

    void SetIcon ()
    {
        if (toggleButton.isOn)
        {
            this.GetComponent <Image> ().sprite = onIcon;
        }
        else
        {
            this.GetComponent <Image> ().sprite = offIcon;
        }
    }
}
