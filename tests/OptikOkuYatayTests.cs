/*
 * Draws a horizontal sheet as the camera picture, runs OptikOkuYatay for a set number of frames,
 * and checks what was read and scored, what mydata holds, which sound played and which scene was
 * requested. A sheet is not accepted after three frames of identical reading, but it is on the
 * fourth.
 */
using OpenCVForUnitySample;
using UnityEngine;
using Xunit;

public class OptikOkuYatayTests : Ortam
{
    /// <summary>
    /// Eight questions marked A to E, then A, B, C. Against test 1001's key, all eight count as
    /// correct.
    /// </summary>
    static readonly int[][] HepsiDogru = { new[] { 0 }, new[] { 1 }, new[] { 2 }, new[] { 3 }, new[] { 4 }, new[] { 0 }, new[] { 1 }, new[] { 2 } };

    static OptikOkuYatay Tara(int[][] isaretler, string qr = "1001", bool anahtar = true, int kareler = 6)
    {
        mydata.qr = qr;
        Player.CameraImages = new[] { Kagit.Yatay("yatay", isaretler, anahtar) };
        OptikOkuYatay ekran = Ekran<OptikOkuYatay>();
        Player.RunFrames(kareler);
        return ekran;
    }

    [Fact]
    public void OgretmenKagidiOkurPuanlarVeSaklar()
    {
        OptikOkuYatay ekran = Tara(HepsiDogru);

        Assert.Equal(1, ekran.cv.alpha);
        Assert.Equal("Matematik Kazanım Testi 1", ekran.testAdi.text);
        Assert.Equal("\nDoğru: 8  -  Yanlış: 0  -  Boş: 0", ekran.ogrenciSonuc.text);
        // Option indexes 0 to 4 are stored as the letters A to E, in question order.
        Assert.Equal("ABCDEABC", mydata.test.testBolumler.Bolumlerim[0].bolumOgrenciCevaplari);
        Assert.Equal(100, mydata.ogrenci.toplamPuan);
        Assert.Equal(new[] { mydata.ogrenci }, mydata.kttOgrenciler);
        Assert.Equal(new[] { "bip1" }, Player.SoundsPlayed);
        // The shown texture is the straightened sheet with 224 rows, not the 240-row camera
        // picture.
        Assert.Equal(224, ((Texture2D)ekran.GetComponent<Renderer>().material.mainTexture).height);
        Assert.Equal(150, mydata.ogrenci.isim.width);
    }

    [Fact]
    public void BosVeCokluIsaretlerYarimPuanAlir()
    {
        // Question 0 is blank and question 1 has two marks, stored as a space and '*'. Questions 6
        // and 7 miss the key's B and C. That gives 4 correct, 3 wrong and 1 blank, and 4 of 8
        // yields a score of 50.
        int[][] isaretler = { new int[0], new[] { 0, 1 }, new[] { 2 }, new[] { 3 }, new[] { 4 }, new[] { 0 }, new[] { 0 }, new[] { 0 } };
        // As a student with speech on, the screen requests the hesapla scene and plays konusma1
        // instead of bip1.
        mydata.Ogrenci = true;
        mydata.speechActive = true;
        Tara(isaretler);

        Bolum b = mydata.test.testBolumler.Bolumlerim[0];
        Assert.Equal(" *CDEAAA", b.bolumOgrenciCevaplari);
        Assert.Equal((4, 3, 1), (b.bolumDogru, b.bolumYanlis, b.bolumBos));
        Assert.Equal(50, mydata.ogrenci.toplamPuan);
        Assert.Equal("hesapla", Player.SceneRequested);
        Assert.Equal(new[] { "konusma1" }, Player.SoundsPlayed);
    }

    [Fact]
    public void DorduncuAyniOkumadaKabulEdilir()
    {
        OptikOkuYatay ekran = Tara(HepsiDogru, kareler: 3);
        Assert.Empty(mydata.kttOgrenciler);

        Player.RunFrame();
        Assert.Equal(1, ekran.cv.alpha);
        Assert.Single(mydata.kttOgrenciler);
    }

    [Fact]
    public void BilinmeyenTestKoduMesajVerirKamerayiDurdurur()
    {
        // An unknown qr code gives a message and bip2, and adds no student.
        OptikOkuYatay ekran = Tara(HepsiDogru, qr: "9999");

        Assert.Equal("Teste ait cevap anahtarı bulunamadı!\nLütfen uygulamayı güncelleyiniz.", ekran.mText.text);
        Assert.Equal(new[] { "bip2" }, Player.SoundsPlayed);
        Assert.Empty(mydata.kttOgrenciler);
    }

    [Fact]
    public void AnahtarIsaretleriOlmayanKagitOkunmaz()
    {
        OptikOkuYatay ekran = Tara(HepsiDogru, anahtar: false);
        int dokular = Player.LiveTextures;
        Player.RunFrames(2);

        Assert.Null(mydata.test);
        // Without the key marks, the picture is never straightened and stays at 240 rows.
        Assert.Equal(240, ((Texture2D)ekran.GetComponent<Renderer>().material.mainTexture).height);
        // The corners are found on every frame; the texture made for them replaces the last one.
        Assert.Equal(dokular, Player.LiveTextures);
    }

    [Fact]
    public void DugmelerSahneyiVePaneliYonetir()
    {
        OptikOkuYatay ekran = Tara(HepsiDogru);
        ekran.OnResultButton();
        Assert.Equal("kttSinavlar", Player.SceneRequested);
        ekran.OnBackButton();
        Assert.Equal("0", Player.SceneRequested);
        ekran.bilgiKapat();
        Assert.Equal(0, ekran.cgBilgi.alpha);
        ekran.OnNewButton();
        Assert.True(mydata.yeniOptik);
        Assert.Equal(0, ekran.cv.alpha);
    }
}
