/*
 * Sets puanhesap's input fields by field name through reflection and calls hesapla. It then checks
 * the net and score texts against worked cases, the error message for some entries, and the
 * clamping the edit handlers apply to the selected field.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class PuanhesapTests : Ortam
{
    static puanhesap Hesapla(params (string alan, string deger)[] girdiler)
    {
        puanhesap ekran = Ekran<puanhesap>();
        Player.RunFrame();
        foreach ((string alan, string deger) in girdiler)
        {
            ((UnityEngine.UI.InputField)typeof(puanhesap).GetField(alan).GetValue(ekran)).text = deger;
        }
        ekran.hesapla();
        return ekran;
    }

    [Fact]
    public void NetVePuanHesaplanir()
    {
        puanhesap ekran = Hesapla(("td", "30"), ("ty", "8"));
        // The net is correct answers less a quarter of wrong ones: 30 − 8/4 = 28.
        Assert.Equal("28.00", ekran.tn.text);
        Assert.Equal("193.32", ekran.txtsonuc.text);
    }

    [Fact]
    public void YazilanNetSinirVeTamPuan()
    {
        Assert.Equal("110.00", Hesapla(("sn", "3"), ("sd", "20"), ("sy", "20")).txtsonuc.text);
        Assert.Equal("Girilen verilerde  hata var!", Hesapla(("md", "35"), ("my", "6")).txtsonuc.text);
        Assert.Equal("Girilen verilerde  hata var!", Hesapla(("sd", "15"), ("sy", "6")).txtsonuc.text);
        // Full nets in all four subjects give the top score, 500.00.
        Assert.Equal("500.00", Hesapla(("tn", "40"), ("sn", "20"), ("mn", "40"), ("fn", "20")).txtsonuc.text);
        // A field that is not a number counts its subject as 0.
        Assert.Equal("133.33", Hesapla(("td", "on"), ("sd", "10")).txtsonuc.text);

        puanhesap ekran = Hesapla(("td", "5"));
        ekran.degerleri_sifirla();
        Assert.Equal("0", ekran.tn.text);
    }

    [Fact]
    public void SeciliAlanSinirlanir()
    {
        puanhesap ekran = Hesapla();
        // The edit handlers act on the EventSystem's selected object, so td must be selected
        // first.
        EventSystem.current.SetSelectedGameObject(ekran.td.gameObject);
        ekran.td.text = "55";
        // OnEdit40 caps the value at 40 and turns a non-number into 0. OnEdit20 caps it at 20.
        ekran.OnEdit40();
        Assert.Equal("40", ekran.td.text);
        ekran.td.text = "on";
        ekran.OnEdit40();
        Assert.Equal("0", ekran.td.text);
        ekran.td.text = "25";
        ekran.OnEdit20();
        Assert.Equal("20", ekran.td.text);
        ekran.geri();
        Assert.Equal("MainMenu", Player.SceneRequested);
    }
}
