using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The list on the result popup: one line a section of mydata.test with its correct, wrong and
/// blank counts and its net.
/// </summary>
public class ListView : MonoBehaviour
{
    public Text liste;

    public void ListeyiOlustur()
    {
        string satirlar = string.Empty;
        foreach (Bolum b in mydata.test.testBolumler.Bolumlerim)
        {
            satirlar += b.bolumAdi + "  D: " + b.bolumDogru + "  Y: " + b.bolumYanlis + "  B: " + b.bolumBos + "  Net: " + b.bolumNet.ToString("F2") + "\n";
        }
        liste.text = satirlar;
    }
}
