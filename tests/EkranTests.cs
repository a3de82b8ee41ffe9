/*
 * Builds single screens through Ekran, drives their handlers and checks what they leave behind:
 * values in mydata, the scene Player was asked to load, label texts, sprites, and colors copied
 * from a theme. Several tests run one Player frame before clicking or reading.
 */
using Bellalin;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class EkranTests : Ortam
{
    [Fact]
    public void YayinSecimiTestKodunuVeBosKagitlariVerir()
    {
        yayinitem ekran = Ekran<yayinitem>();
        // The object's name selects the entry. Name "3" gives test number 0010000000 and four
        // answer strings of lengths 40, 40, 20 and 25.
        ekran.gameObject.name = "3";
        Player.RunFrame();
        ekran.onclick();

        Assert.Equal("0010000000", mydata.secilenTestNo);
        Assert.Equal(new[] { 40, 40, 20, 25 }, mydata.ogrDersCevaplar.ConvertAll(d => d.Length));
        Assert.Equal("optikformders", Player.SceneRequested);

        // After a second screen named "11" is clicked, secilenTestNo still reads 0010000000.
        ekran = Ekran<yayinitem>();
        ekran.gameObject.name = "11";
        Player.RunFrame();
        ekran.onclick();
        Assert.Equal("0010000000", mydata.secilenTestNo);
    }

    [Fact]
    public void YgsDugmeleriSahneleriAcar()
    {
        ygsButonlar ekran = Ekran<ygsButonlar>();
        // With test 1001's testTipi as loaded, the back button opens YgsOptikokuma. Setting
        // testTipi to YGS switches it to OptikokumaYatay.
        mydata.test = new DatabaseManager().TestGetir2("1001");
        ekran.onGeriClick();
        Assert.Equal("YgsOptikokuma", Player.SceneRequested);
        mydata.test.testTipi = "YGS";
        ekran.onGeriClick();
        Assert.Equal("OptikokumaYatay", Player.SceneRequested);
        ekran.onOptikClick();
        Assert.Equal("YgsOgretmen", Player.SceneRequested);
        // Once Ogrenci is true, the PDF button leads to YgsOptikokuma.
        mydata.Ogrenci = true;
        ekran.onPdfClick();
        Assert.Equal("YgsOptikokuma", Player.SceneRequested);
        ekran.onHomeClick();
        Assert.Equal("0", Player.SceneRequested);
        ekran.onSeceneklerGeriClick();
        Assert.Equal("YgsPuanlama", Player.SceneRequested);
        ekran.onOptikGosterClick();
        Assert.Equal("YgsOptikgoster", Player.SceneRequested);
    }

    [Fact]
    public void OgrencininYgsPuanlariGosterilir()
    {
        // After one frame, the six score labels show values taken from the student's test 12.
        mydata.ogrenci = new OgrenciClass { test = new DatabaseManager().TestGetir2("12") };
        YgsOgrenci ekran = Ekran<YgsOgrenci>();
        Player.RunFrame();
        Assert.Equal(new[] { "312.45", "298.10", "305.00", "287.33", "320.75", "301.20" },
            new[] { ekran.ygs1.text, ekran.ygs2.text, ekran.ygs3.text, ekran.ygs4.text, ekran.ygs5.text, ekran.ygs6.text });
    }

    [Fact]
    public void DugmeSimgesiAnahtarlaDegisir()
    {
        ToggleButtonIcon ekran = Ekran<ToggleButtonIcon>();
        Toggle toggle = ekran.GetComponent<Toggle>();
        toggle.isOn = true;
        Player.RunFrame();
        Assert.Same(ekran.onIcon, ekran.GetComponent<Image>().sprite);
        // No frame runs after the toggle is turned off, so the sprite has to change as soon as
        // isOn is set.
        toggle.isOn = false;
        Assert.Same(ekran.offIcon, ekran.GetComponent<Image>().sprite);
    }

    [Fact]
    public void TemaRenkleriEtiketliNesnelereGecer()
    {
        ThemeToggler toggler = Ekran<ThemeToggler>();
        // The tag picks what is colored. Buton objects take colorSets[0] as their button colors,
        // and Susleme images take colorSets[1].detail as their color.
        Button buton = GameObject.FindGameObjectsWithTag("Buton")[0].GetComponent<Button>();
        Image susleme = GameObject.FindGameObjectsWithTag("Susleme")[0].GetComponent<Image>();
        toggler.NextTheme();
        Assert.Equal(toggler.themes[1].colorSets[0].normal, buton.colors.normalColor);
        Assert.Equal(toggler.themes[1].colorSets[0].disabled, buton.colors.disabledColor);
        Assert.Equal(toggler.themes[1].colorSets[1].detail, susleme.color);
        // After a second NextTheme call, the button carries themes[0]'s pressed color.
        toggler.NextTheme();
        Assert.Equal(toggler.themes[0].colorSets[0].pressed, buton.colors.pressedColor);

        ThemeButton dugme = Ekran<ThemeButton>();
        dugme.GetComponent<Button>().onClick.Invoke();
        // The button is looked up again by tag. Clicking a ThemeButton applies the colors of that
        // button's own theme.
        buton = GameObject.FindGameObjectsWithTag("Buton")[0].GetComponent<Button>();
        Assert.Equal(dugme.theme.colorSets[0].highlighted, buton.colors.highlightedColor);
    }
}
