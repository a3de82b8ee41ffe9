/*
 * Fills vcore's name, mail and note fields, sends them and waits for the request to settle, then
 * checks the info text. The first blank field is reported, checked in the order name, mail, note.
 * A complete form reaches the server's feedback file, and with no server a connection message is
 * shown.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class VcoreTests : Ortam
{
    static vcore Doldur(string ad, string mail, string not)
    {
        vcore ekran = Ekran<vcore>();
        Player.RunFrame();
        ekran.inpAd.text = ad;
        ekran.inpMail.text = mail;
        ekran.inpNot.text = not;
        ekran.gonder();
        Player.Settle();
        return ekran;
    }

    [Fact]
    public void GeriBildirimGonderilir()
    {
        Sunucu();
        vcore ekran = Doldur("Ayşe Yılmaz", "ayse@example.org", "Çok güzel bir uygulama");
        Assert.Equal("Mesajınız gönderildi.", ekran.txtinfo.text);
        // Spaces in the note are stored as underscores.
        Assert.Contains("Çok_güzel_bir_uygulama", File.ReadAllText(Path.Combine(SunucuVerisi, "feedback.txt")));
    }

    [Fact]
    public void IlkBosAlanBildirilirVeSunucusuzlukBildirilir()
    {
        Assert.Equal("Ad Soyad bölümü boş bırakılamaz.", Doldur("", "", "").txtinfo.text);
        Assert.Equal("Mail bölümü boş bırakılamaz.", Doldur("Ali", "", "").txtinfo.text);
        Assert.Equal("Not bölümü boş bırakılamaz.", Doldur("Ali", "a@b.c", "").txtinfo.text);
        SunucuYok();
        Assert.Equal("Mesajınız gönderilemedi. Bunun nedeni internet bağlantınız olabilir.", Doldur("Ali", "a@b.c", "not").txtinfo.text);
    }

    [Fact]
    public void RaporPaneliVeHesapDugmesi()
    {
        // With tur set to 2, the list panel is hidden and takes no clicks, while the report panel
        // shows.
        mydata.tur = "2";
        vcore ekran = Ekran<vcore>();
        Player.RunFrame();
        Assert.Equal((0f, 1f), (ekran.cgVerticalList.alpha, ekran.cgRaporAl.alpha));
        Assert.False(ekran.cgVerticalList.blocksRaycasts);
        ekran.puanhesapla();
        Assert.Equal("puanhesapla", Player.SceneRequested);
    }
}
