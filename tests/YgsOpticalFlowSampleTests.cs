/*
 * Draws a grid-2 form with Kagit.Ygs and reads it with YgsOpticalFlowSample. It checks the test
 * number found, each section's answers with their correct, wrong and blank counts and net, the
 * result list, and whether the student joins ygsOgrenciler. A reading is accepted on the second
 * identical frame; a form without key marks or with an unknown test number leaves mydata.test
 * null.
 */
using System.Collections.Generic;
using System.IO;
using System.Linq;
using OpenCVForUnitySample;
using UnityEngine;
using Xunit;

public class YgsOpticalFlowSampleTests : Ortam
{
    /// <summary>
    /// Test number 12, student number 34, and the marks of each section of test 12, questions
    /// separated by commas.
    /// </summary>
    internal static YgsOpticalFlowSample Tara(string turkce, string sosyal, string fen, string matematik, string testNo = "1,2", int kareler = 3, bool anahtar = true)
    {
        List<(int, int)> dolu = new List<(int, int)>();
        // Rows 10 and 11 hold the test number's digits and rows 8 and 9 the student number 34, one
        // digit per row from column 3. The sections start at (0,3), (0,8), (5,0) and (5,6), with
        // columns counting A to E.
        dolu.AddRange(Kagit.Alan(10, 3, "0123456789", testNo));
        dolu.AddRange(Kagit.Alan(8, 3, "0123456789", "3,4"));
        dolu.AddRange(Kagit.Alan(0, 3, "ABCDE", turkce));
        dolu.AddRange(Kagit.Alan(0, 8, "ABCDE", sosyal));
        dolu.AddRange(Kagit.Alan(5, 0, "ABCDE", fen));
        dolu.AddRange(Kagit.Alan(5, 6, "ABCDE", matematik));
        Player.CameraImages = new[] { Kagit.Ygs("ygs", dolu, anahtar) };
        YgsOpticalFlowSample ekran = Ekran<YgsOpticalFlowSample>();
        Player.RunFrames(kareler);
        return ekran;
    }

    static string Bolumler()
    {
        // Each section prints as its answers, then correct/wrong/blank, then the net with two
        // decimals, joined by " | ".
        return string.Join(" | ", mydata.test.testBolumler.Bolumlerim.Select(b => b.bolumOgrenciCevaplari + " " + b.bolumDogru + "/" + b.bolumYanlis + "/" + b.bolumBos + " " + b.bolumNet.ToString("F2")));
    }

    [Fact]
    public void FormuOkurPuanlarVeListeler()
    {
        YgsOpticalFlowSample ekran = Tara("C,B,A", "A,B,A", "A,A,D", "A,B,C");

        Assert.Equal("12", mydata.secilenTestNo);
        Assert.Equal(1, ekran.cv.alpha);
        // Fen is read as AAD: 2 correct and 1 wrong give a net of 2 − 1/3 = 1.67. The fifth
        // section holds the student number and has no score.
        Assert.Equal("CBA 3/0/0 3.00 | ABA 2/0/0 2.00 | AAD 2/1/0 1.67 | ABC 3/0/0 3.00 | 34 0/0/0 0.00", Bolumler());
        Assert.StartsWith("Türkçe  D: 3  Y: 0  B: 0  Net: 3.00\n", ekran.lv.liste.text);
        Assert.Equal(new[] { mydata.ogrenci }, mydata.ygsOgrenciler);
        Assert.Equal(new[] { "bip1" }, Player.SoundsPlayed);
    }

    [Fact]
    public void KitapcikBOzelHarflerVeNet()
    {
        // Marked as a student, the form is scored but not added to ygsOgrenciler.
        mydata.Ogrenci = true;
        // Two marks on one question read as '*', so Türkçe "A,B,AB" becomes AB*. An empty entry
        // between commas reads as a blank space.
        Tara("A,B,AB", "E,D,C", "C,A,E", "A,,");

        // Booklet B's key is C,B,A; X drops a question, H takes any answer, M takes A or B, N takes
        // A or C, Z takes D or E; net is correct less a third of wrong.
        Assert.Equal("AB* 1/2/0 0.33 | EDC 1/1/0 0.67 | CAE 1/2/0 0.33 | A   1/0/2 1.00 | 34 0/0/0 0.00", Bolumler());
        Assert.Empty(mydata.ygsOgrenciler);
    }

    [Fact]
    public void IkinciAyniOkumadaKabulEdilir()
    {
        // After one frame nothing is stored. The second frame's identical reading adds the
        // student.
        Tara("C,B,A", "A,B,A", "A,A,D", "A,B,C", kareler: 1);
        Assert.Empty(mydata.ygsOgrenciler);

        Player.RunFrame();
        Assert.Single(mydata.ygsOgrenciler);
    }

    [Fact]
    public void AnahtarIsaretleriOlmayanFormOkunmaz()
    {
        Tara("C,B,A", "A,B,A", "A,A,D", "A,B,C", anahtar: false);
        int dokular = Player.LiveTextures;
        Player.RunFrames(2);

        Assert.Null(mydata.test);
        Assert.Empty(mydata.ygsOgrenciler);
        // The textures made for the corners on each frame are not kept.
        Assert.Equal(dokular, Player.LiveTextures);
    }

    [Fact]
    public void BilinmeyenTestNumarasiMesajVerir()
    {
        // The digits 9 and 9 give test number 99, which is not found. The screen shows a message,
        // plays bip2 and leaves mydata.test null.
        YgsOpticalFlowSample ekran = Tara("C,B,A", "A,B,A", "A,A,D", "A,B,C", testNo: "9,9");

        Assert.Equal("Test bulunamadı.\nTekrar deneyiniz!", ekran.mText.text);
        Assert.Null(mydata.test);
        Assert.Equal(new[] { "bip2" }, Player.SoundsPlayed);
    }

    [Fact]
    public void DugmelerPanelleriVeSahneyiYonetir()
    {
        YgsOpticalFlowSample ekran = Tara("C,B,A", "A,B,A", "A,A,D", "A,B,C");
        ekran.openGonderPanel();
        // Opening the send panel shows it with its loading overlay and hides the sent overlay.
        Assert.Equal((1f, 1f, 0f), (ekran.cvGonderPanel.alpha, ekran.cvLoading.alpha, ekran.cvGonderildi.alpha));
        ekran.closeGonderPanel();
        Assert.Equal(0, ekran.cvGonderPanel.alpha);
        ekran.openSonuclar();
        Assert.Equal("dersler", Player.SceneRequested);
        ekran.OnNewButton();
        Assert.Equal(0, ekran.cv.alpha);
        ekran.OnBackButton();
        Assert.Equal("MainMenu", Player.SceneRequested);
    }
}
