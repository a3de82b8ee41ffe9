/*
 * Scans a form for test 12, student 34 through YgsOpticalFlowSampleTests.Tara, opens the send
 * panel and presses the result button. It then checks the status text, which of the new and resend
 * buttons is visible, and what the server and the PlayerPrefs file stored.
 */
using System.IO;
using System.Linq;
using OpenCVForUnitySample;
using UnityEngine;
using Xunit;

public class GonderTests : Ortam
{
    static YgsOpticalFlowSample Gonder()
    {
        YgsOpticalFlowSample ekran = YgsOpticalFlowSampleTests.Tara("C,B,A", "A,B,A", "A,A,D", "A,B,C");
        ekran.openGonderPanel();
        ekran.OnResultButton();
        Player.Settle();
        return ekran;
    }

    [Fact]
    public void SonuclarGonderilirVeSaklanir()
    {
        Sunucu();
        mydata.tur = "1";
        mydata.userid = "u7";
        YgsOpticalFlowSample ekran = Gonder();

        Assert.Equal("Sonuç başarıyla gönderildi!", ekran.txtStatusGonder.text);
        Assert.Equal((1f, 0f), (ekran.cvYeniBtn.alpha, ekran.cvTekrarGonderBtn.alpha));
        Assert.Equal("dogru", ekran.gonderildiImg.sprite.name);
        string[] kayitlar = File.ReadAllLines(Path.Combine(SunucuVerisi, "results.txt"));
        // The saved line must mention topluogrenci and hold these '|'-separated values in this
        // exact order, including userid u7 and student number 34.
        Assert.Contains(kayitlar, k => k.Contains("topluogrenci") && k.Contains("12|3|ABC|0|u7|3|0|0|34"));
        string tercihler = File.ReadAllText(Path.Combine(Player.PersistentDataPath, "PlayerPrefs.txt"));
        // Each key starts with the test number and then the section index. Section 2 was read as
        // AAD, so it stores its 2 correct, 1 wrong and 0 blank as 2|1|0.
        Assert.Contains("12 - 0 - ocevaplar=CBA", tercihler);
        Assert.Contains("12 - 2 - sonuclar=2|1|0", tercihler);
    }

    [Fact]
    public void RetVeSunucusuzlukTekrarDugmesiniGosterir()
    {
        Sunucu();
        // Even with the server running, a userid containing '|' ends in the failure message and
        // shows the resend button.
        mydata.userid = "a|b";
        YgsOpticalFlowSample ekran = Gonder();
        Assert.Equal("Veri gönderilemedi! \nİnternet bağlantınızı kontrol ediniz!", ekran.txtStatusGonder.text);
        Assert.Equal((0f, 1f), (ekran.cvYeniBtn.alpha, ekran.cvTekrarGonderBtn.alpha));

        SunucuYok();
        mydata.userid = "u7";
        ekran = Gonder();
        Assert.Equal("yanlis", ekran.gonderildiImg.sprite.name);
        Assert.Equal(1, ekran.cvTekrarGonderBtn.alpha);
        // Resending shows the send panel again with its loading overlay.
        ekran.tekrarGonder();
        Assert.Equal((0f, 1f), (ekran.cvGonderPanel.alpha, ekran.cvLoading.alpha));
    }
}
