/*
 * Reads marked sheets for test 1001 with OptikOkuYatay, then has getmepdf request a teacher or
 * student PDF from the server that Sunucu starts. A click opens the returned link only after a
 * request has settled, and with SunucuYok the screen reports a connection problem.
 */
using System.Net.Http;
using OpenCVForUnitySample;
using UnityEngine;
using Xunit;

public class GetmepdfTests : Ortam
{
    static void Tara()
    {
        int[][] isaretler = { new[] { 0 }, new[] { 1 }, new[] { 2 }, new[] { 3 }, new[] { 4 }, new[] { 0 }, new[] { 1 }, new[] { 0 } };
        mydata.qr = "1001";
        Player.CameraImages = new[] { Kagit.Yatay("pdf", isaretler) };
        Ekran<OptikOkuYatay>();
        Player.RunFrames(6);
    }

    [Fact]
    public void OgretmenPdfBaglantisiniAcar()
    {
        Sunucu();
        Tara();
        Tara();
        getmepdf ekran = Ekran<getmepdf>();
        ekran.openPDf();
        Player.Settle();
        ekran.buttonclick();

        Assert.Equal("PDF hazır.\n Lütfen butona tıklayınız.", ekran.pdfDurum.text);
        string baglanti = Assert.Single(Player.OpenedUrls);
        // The opened link is fetched directly with no proxy, and the response must begin with the
        // PDF header.
        Assert.StartsWith("%PDF", new HttpClient(new HttpClientHandler { UseProxy = false }).GetStringAsync(baglanti).Result);
    }

    [Fact]
    public void OgrenciPdfiVeBaglantisizTiklama()
    {
        Sunucu();
        mydata.Ogrenci = true;
        Tara();
        getmepdf ekran = Ekran<getmepdf>();
        // Before any PDF has been requested, a click opens no link.
        ekran.buttonclick();
        Assert.Empty(Player.OpenedUrls);

        ekran.openPDfOgr();
        Player.Settle();
        ekran.buttonclick();
        Assert.Single(Player.OpenedUrls);
        ekran.PanelKapat();
        Assert.Equal(0, ekran.panel.alpha);

        SunucuYok();
        ekran.openPDfOgr();
        Player.Settle();
        Assert.Equal("İnternet bağlantınızı kontrol ediniz!", ekran.pdfDurum.text);
    }
}
