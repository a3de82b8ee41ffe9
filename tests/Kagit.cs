using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// Draws answer sheets as the camera would see them (320 × 240) and saves them as PNG files.
/// Positions are given on the straightened sheet and mapped into the camera's picture.
/// </summary>
public class Kagit
{
    const int W = 320, H = 240;
    readonly byte[] gri = new byte[W * H];
    readonly Func<double, double, (double, double)> kamera;
    readonly double olcek;

    Kagit(Func<double, double, (double, double)> kamera, double olcek)
    {
        Array.Fill(gri, (byte)255);
        this.kamera = kamera;
        this.olcek = olcek;
    }

    /// <summary>
    /// The horizontal sheet (320 × 224) of OptikOkuYatay: corner squares whose outer corners bound
    /// the sheet, the three key marks, and the bubbles of CEVAPOKU_Frs. isaretler[q] holds the
    /// options marked for question q.
    /// </summary>
    public static string Yatay(string ad, int[][] isaretler, bool anahtar = true)
    {
        Kagit k = new Kagit((u, v) => (4 + u * 312 / 320, 8 + v), 1);
        k.Kose(4, 8); k.Kose(306, 8); k.Kose(4, 222); k.Kose(306, 222);
        if (anahtar)
        {
            k.Isaret(5.5, 112); k.Isaret(314.5, 112); k.Isaret(160, 218.5);
        }
        for (int q = 0; q < isaretler.Length; q++)
        {
            for (int i = 0; i < 5; i++)
            {
                double x = (q < 8 ? 65 : 188) + i * 20, y = 60 + (q % 8) * 19.7;
                k.Daire(x, y, Array.IndexOf(isaretler[q], i) >= 0);
            }
        }
        return k.Kaydet(ad);
    }

    /// <summary>
    /// The form of YgsOpticalFlowSample read with grid 2: corner squares whose inner corners bound
    /// the sheet (320 × 240), the five key marks, and the bubbles marked at (row, column).
    /// </summary>
    public static string Ygs(string ad, IEnumerable<(int satir, int sutun)> dolu, bool anahtar = true)
    {
        Kagit k = new Kagit((u, v) => (15 + u * 290 / 320, 15 + v * 210 / 240), 0.9);
        k.Kose(5, 5); k.Kose(305, 5); k.Kose(5, 225); k.Kose(305, 225);
        if (anahtar)
        {
            k.Isaret(103, 5); k.Isaret(12, 94); k.Isaret(102, 232); k.Isaret(115, 142); k.Isaret(218, 142);
        }
        foreach ((int satir, int sutun) in dolu)
        {
            k.Daire(34.838 + sutun * 16.97, 217.698 - satir * 17.63, true);
        }
        return k.Kaydet(ad);
    }

    /// <summary>
    /// The form's bubbles for a field's questions, separated by commas, each with the options
    /// marked: row X1 + n, column Y1 + the option's index.
    /// </summary>
    public static IEnumerable<(int, int)> Alan(int x1, int y1, string karakter, string sorular)
    {
        string[] isaretler = sorular.Split(',');
        for (int n = 0; n < isaretler.Length; n++)
        {
            foreach (char c in isaretler[n])
            {
                yield return (x1 + n, y1 + karakter.IndexOf(c));
            }
        }
    }

    void Kose(int x, int y)
    {
        Doldur(x, y, 10, 10, 0);
    }

    void Isaret(double u, double v)
    {
        (double x, double y) = kamera(u, v);
        Doldur((int)Math.Round(x) - 3, (int)Math.Round(y) - 3, 6, 6, 0);
    }

    void Daire(double u, double v, bool dolu)
    {
        (double cx, double cy) = kamera(u, v);
        double r = 5 * olcek;
        for (int y = (int)(cy - r - 1); y <= cy + r + 1; y++)
        {
            for (int x = (int)(cx - r - 1); x <= cx + r + 1; x++)
            {
                double d = Math.Sqrt((x - cx) * (x - cx) + (y - cy) * (y - cy));
                if (dolu && d <= r)
                {
                    gri[y * W + x] = 20;
                }
                else if (Math.Abs(d - r) < 0.5)
                {
                    gri[y * W + x] = 240;
                }
            }
        }
    }

    void Doldur(int x0, int y0, int w, int h, byte deger)
    {
        for (int y = y0; y < y0 + h; y++)
        {
            for (int x = x0; x < x0 + w; x++)
            {
                gri[y * W + x] = deger;
            }
        }
    }

    string Kaydet(string ad)
    {
        Color32[] pikseller = new Color32[W * H];
        for (int y = 0; y < H; y++)
        {
            for (int x = 0; x < W; x++)
            {
                byte g = gri[y * W + x];
                pikseller[(H - 1 - y) * W + x] = new Color32(g, g, g, 255);
            }
        }
        Texture2D resim = new Texture2D(W, H, TextureFormat.RGBA32, false);
        resim.SetPixels32(pikseller);
        string yol = Path.Combine(Path.GetTempPath(), "optik-" + ad + ".png");
        File.WriteAllBytes(yol, resim.EncodeToPNG());
        return yol;
    }
}
