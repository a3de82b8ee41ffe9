using System.Collections.Generic;
using OpenCVForUnity;

/// <summary>
/// The fields of a form, each a grid of bubbles.
/// </summary>
public class FMT
{
    public List<Alan> ALANLAR = new List<Alan>();
}

/// <summary>
/// A field of the form: rows X1 to X2 and columns Y1 to Y2 of the form's grid, the letter of each
/// option in KARAKTER, and what was read from it.
/// </summary>
public class Alan
{
    public enum ALANMODE
    {
        NORMAL
    }

    public enum CEVAPMODE
    {
        TEKCEVAP,
        COKCEVAP
    }

    public int X1;
    public int Y1;
    public int X2;
    public int Y2;
    public string KARAKTER;
    public ALANMODE ALAN_MODE;
    public CEVAPMODE CEVAP_MODE;
    public string OKUNAN_DEGER = string.Empty;
    public List<List<Point>> points = new List<List<Point>>();
}
