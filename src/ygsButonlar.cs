/*
 * Button handlers that only switch scenes, picking the target from shared state in mydata such as
 * the test type and the Ogrenci flag.
 */
using UnityEngine;
using UnityEngine.UI;
public class ygsButonlar : MonoBehaviour
{
    void Start()
    {

    }

    void Update()
    {

    }
    public void onGeriClick()
    {
        // Only the exact string "KTT" leads to YgsOptikokuma; any other value goes to
        // OptikokumaYatay.
        if (mydata.test.testTipi == "KTT")
            Application.LoadLevel("YgsOptikokuma");
        else Application.LoadLevel("OptikokumaYatay");
    }
    public void onOptikClick()
    {
        // When Ogrenci holds, this opens the optical reading scene; otherwise it opens
        // YgsOgretmen.
        if (mydata.Ogrenci)
        {
            Application.LoadLevel("YgsOptikokuma");
        }
        else
        {
            Application.LoadLevel("YgsOgretmen");
        }
    }
    public void onHomeClick()
    {
        // Index 0 is the first scene in the build list.
        Application.LoadLevel(0);
    }
    /// <summary>
    /// Routes exactly as onOptikClick does.
    /// </summary>
    public void onPdfClick()
    {
        if (mydata.Ogrenci)
        {
            Application.LoadLevel("YgsOptikokuma");
        }
        else
        {
            Application.LoadLevel("YgsOgretmen");
        }
    }
    public void onSeceneklerGeriClick()
    {
        Application.LoadLevel("YgsPuanlama");
    }
    public void onOptikGosterClick()
    {
        Application.LoadLevel("YgsOptikgoster");
    }
}
