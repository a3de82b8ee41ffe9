using System.Collections.Generic;

/// <summary>
/// State that one scene hands on to the next. Every field is static, so it lives as long as the
/// app does.
/// </summary>
public class mydata
{
    public static string tur = string.Empty;
    public static string qr = string.Empty;
    public static string userid = string.Empty;
    /// <summary>
    /// Student mode. False is the teacher's mode.
    /// </summary>
    public static bool Ogrenci;
    public static bool speechActive;
    /// <summary>
    /// A new sheet is awaited: the scanners look for its corners only while this is set.
    /// </summary>
    public static bool yeniOptik = true;
    public static string secilenTestNo = string.Empty;

    public static Test test;
    public static TestType testType;
    public static OgrenciClass ogrenci;

    public static List<OgrenciClass> kttOgrenciler = new List<OgrenciClass>();
    public static List<OgrenciClass> ygsOgrenciler = new List<OgrenciClass>();
    public static List<string> oncekiSonuclar = new List<string>();

    public static string[] cevaplar;
    public static string[] OgrCevaplar;
    public static List<string[]> ogrDersCevaplar = new List<string[]>();
}
