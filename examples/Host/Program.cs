// The start: it does the Unity engine's part for the screens named on the command line. For each
// screen it builds what the scene would hold, sets the inputs, runs frames through the stand-in's
// loop, invokes the handlers named and prints what the screen then shows. mydata lives on from one
// screen to the next, as it does between the app's scenes.
//
//   Host SCREEN [name=value ...] [handler ...] [SCREEN ...]
//
// name=value sets a mydata field, a field of the screen (an InputField's text, a string) or one of
// camera=FILE[,FILE...] (the camera's images), frames=N (frames run before the handlers),
// name=TEXT (the screen object's name), select=FIELD (the selected object), BaseUrl=URL (NORMEVO),
// test=CODE (mydata.test from the test data), puanlar=A,B,C,D,E,F (the student's YGS scores),
// out=FILE (where the texture shown is saved).
// A handler is a public method of the screen, or click (its Button) or toggle (its Toggle).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Bellalin;
using LitJson;
using NORMEVO;
using OpenCVForUnitySample;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Program
{
    static readonly Type[] Ekranlar =
    {
        typeof(OptikOkuYatay), typeof(YgsOpticalFlowSample), typeof(getmepdf), typeof(puanhesap), typeof(vcore), typeof(yayinitem),
        typeof(ygsButonlar), typeof(YgsOgrenci), typeof(ToggleButtonIcon), typeof(ThemeButton), typeof(ThemeToggler), typeof(RequestDemo1)
    };

    static readonly List<GameObject> nesneler = new List<GameObject>();

    public static int Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        List<List<string>> gruplar = new List<List<string>>();
        foreach (string arg in args)
        {
            if (Ekranlar.Any(t => t.Name == arg))
            {
                gruplar.Add(new List<string>());
            }
            if (gruplar.Count == 0)
            {
                Console.Error.WriteLine("Screens: " + string.Join(", ", Ekranlar.Select(t => t.Name)));
                return 2;
            }
            gruplar[gruplar.Count - 1].Add(arg);
        }
        foreach (List<string> grup in gruplar)
        {
            Ekran(grup);
        }
        return gruplar.Count > 0 ? 0 : 2;
    }

    /// <summary>
    /// A fresh scene holding the screen's component, a Renderer, and an object for each of the
    /// screen's public component fields.
    /// </summary>
    public static MonoBehaviour Kur(Type tur)
    {
        Player.Reset();
        nesneler.Clear();
        GameObject go = Yeni(tur.Name);
        go.AddComponent<Renderer>();
        MonoBehaviour ekran = (MonoBehaviour)Ekle(go, tur);
        Bagla(ekran, 0);
        return ekran;
    }

    static void Ekran(List<string> grup)
    {
        Type tur = Ekranlar.First(t => t.Name == grup[0]);
        Console.WriteLine("== " + tur.Name);
        MonoBehaviour ekran = Kur(tur);
        GameObject go = ekran.gameObject;

        int kareler = 10;
        string cikti = tur.Name + ".png";
        // Fields of the screen and the selection are set, and handlers invoked, in their order
        // once the screen has started; everything else before its first frame.
        List<string> sirali = new List<string>();
        foreach (string arg in grup.Skip(1))
        {
            int esit = arg.IndexOf('=');
            string ad = esit < 0 ? arg : arg.Substring(0, esit), deger = arg.Substring(esit + 1);
            FieldInfo alan = tur.GetField(ad), veri = typeof(mydata).GetField(ad);
            if (esit < 0 || ad == "select" || (alan != null && alan.FieldType == typeof(InputField))) sirali.Add(arg);
            else if (ad == "camera") Player.CameraImages = deger.Split(',');
            else if (ad == "frames") kareler = int.Parse(deger);
            else if (ad == "out") cikti = deger;
            else if (ad == "name") go.name = deger;
            else if (ad == "BaseUrl") Setting.BaseUrl = deger;
            else if (ad == "test") mydata.test = new DatabaseManager().TestGetir2(deger);
            else if (ad == "puanlar") mydata.ogrenci = new OgrenciClass { test = new Test { ygsPuanlar = deger.Split(',').Select(double.Parse).ToArray() } };
            else if (alan != null) alan.SetValue(ekran, deger);
            else if (veri != null) veri.SetValue(null, Convert.ChangeType(deger, veri.FieldType, CultureInfo.InvariantCulture));
            else Console.WriteLine("unknown setting " + ad);
        }

        Player.RunFrames(kareler);
        Yerles();
        foreach (string arg in sirali)
        {
            int esit = arg.IndexOf('=');
            if (arg.StartsWith("select="))
            {
                Component secilen = (Component)tur.GetField(arg.Substring(esit + 1)).GetValue(ekran);
                EventSystem.current.SetSelectedGameObject(secilen.gameObject);
            }
            else if (esit > 0)
            {
                ((InputField)tur.GetField(arg.Substring(0, esit)).GetValue(ekran)).text = arg.Substring(esit + 1);
            }
            else
            {
                Console.WriteLine("> " + arg);
                string sahne = Player.SceneRequested;
                if (arg == "click") go.GetComponent<Button>().onClick.Invoke();
                else if (arg == "toggle") go.GetComponent<Toggle>().isOn = !go.GetComponent<Toggle>().isOn;
                else tur.GetMethod(arg, Type.EmptyTypes).Invoke(ekran, null);
                Yerles();
                if (Player.SceneRequested != sahne) Console.WriteLine("  scene asked for: " + Player.SceneRequested);
            }
        }
        Yaz(ekran, go, cikti);
    }

    /// <summary>
    /// Runs frames until no coroutine waits any more, for ten seconds at most: a camera that still
    /// plays starts new ones on every frame.
    /// </summary>
    static void Yerles()
    {
        Stopwatch sure = Stopwatch.StartNew();
        while (!Player.Settle(20) && sure.Elapsed.TotalSeconds < 10)
        {
        }
    }

    static GameObject Yeni(string ad)
    {
        GameObject go = new GameObject(ad);
        nesneler.Add(go);
        return go;
    }

    static Component Ekle(GameObject go, Type tur)
    {
        MethodInfo ekle = typeof(GameObject).GetMethods().First(m => m.Name == "AddComponent" && m.IsGenericMethod);
        return (Component)ekle.MakeGenericMethod(tur).Invoke(go, null);
    }

    /// <summary>
    /// Gives each public component field an object of its own, as the scene's inspector does.
    /// </summary>
    static void Bagla(Component bilesen, int derinlik)
    {
        foreach (FieldInfo alan in bilesen.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            if (alan.GetValue(bilesen) != null)
            {
                continue;
            }
            if (alan.FieldType == typeof(BellalinTheme))
            {
                alan.SetValue(bilesen, Temalar()[1]);
            }
            else if (alan.FieldType == typeof(BellalinTheme[]))
            {
                alan.SetValue(bilesen, Temalar());
            }
            else if (alan.FieldType == typeof(Sprite))
            {
                Sprite sprite = Sprite.Create(new Texture2D(1, 1, TextureFormat.RGBA32, false), new UnityEngine.Rect(0, 0, 1, 1), new Vector2(0.5f, 0.5f));
                sprite.name = alan.Name;
                alan.SetValue(bilesen, sprite);
            }
            else if (typeof(Component).IsAssignableFrom(alan.FieldType) && derinlik < 2)
            {
                Component yeni = Ekle(Yeni(alan.Name), alan.FieldType);
                Bagla(yeni, derinlik + 1);
                alan.SetValue(bilesen, yeni);
            }
        }
    }

    /// <summary>
    /// Two themes, each colouring the objects tagged "Buton" (a Button) and "Susleme" (an Image).
    /// </summary>
    static BellalinTheme[] Temalar()
    {
        Ekle(Yeni("Buton"), typeof(Button)).gameObject.tag = "Buton";
        Ekle(Yeni("Susleme"), typeof(Image)).gameObject.tag = "Susleme";
        BellalinTheme[] temalar = new BellalinTheme[2];
        Color[][] renkler =
        {
            new[] { Color.white, new Color(0.9f, 0.9f, 0.9f), new Color(0.8f, 0.8f, 0.8f), new Color(0.5f, 0.5f, 0.5f), new Color(0.2f, 0.4f, 0.8f) },
            new[] { new Color(0.1f, 0.1f, 0.1f), new Color(0.2f, 0.2f, 0.2f), new Color(0.3f, 0.3f, 0.3f), new Color(0.4f, 0.4f, 0.4f), new Color(0.9f, 0.6f, 0.1f) }
        };
        for (int i = 0; i < 2; i++)
        {
            temalar[i] = (BellalinTheme)Ekle(Yeni(i == 0 ? "Gunduz" : "Gece"), typeof(BellalinTheme));
            temalar[i].colorSets = new[] { new ColorSet(renkler[i]) { tag = "Buton" }, new ColorSet(renkler[i]) { tag = "Susleme" } };
        }
        return temalar;
    }

    static string Renk(Color c)
    {
        return "(" + c.r + ", " + c.g + ", " + c.b + ", " + c.a + ")";
    }

    static void Yaz(MonoBehaviour ekran, GameObject go, string cikti)
    {
        foreach (GameObject nesne in nesneler)
        {
            Text text = nesne.GetComponent<Text>();
            InputField input = nesne.GetComponent<InputField>();
            CanvasGroup grup = nesne.GetComponent<CanvasGroup>();
            Image image = nesne.GetComponent<Image>();
            Selectable selectable = nesne.GetComponent<Selectable>();
            if (text != null) Console.WriteLine("Text " + nesne.name + ": " + text.text);
            if (input != null) Console.WriteLine("InputField " + nesne.name + ": " + input.text);
            if (grup != null) Console.WriteLine("CanvasGroup " + nesne.name + ": alpha " + grup.alpha);
            if (image != null && image.sprite != null) Console.WriteLine("Image " + nesne.name + ": " + image.sprite.name);
            if (nesne.tag == "Buton") Console.WriteLine("Selectable " + nesne.name + ": normal " + Renk(selectable.colors.normalColor) + ", highlighted " + Renk(selectable.colors.highlightedColor));
            if (nesne.tag == "Susleme") Console.WriteLine("Graphic " + nesne.name + ": " + Renk(image.color));
        }
        if (Player.SceneRequested != null) Console.WriteLine("Scene: " + Player.SceneRequested);
        foreach (string url in Player.OpenedUrls) Console.WriteLine("URL opened: " + url);
        foreach (string ses in Player.SoundsPlayed) Console.WriteLine("Sound: " + ses);

        if (ekran is OptikOkuYatay || ekran is YgsOpticalFlowSample)
        {
            Console.WriteLine("Test: " + (mydata.test == null ? "none" : mydata.test.testKodu + " " + mydata.test.testAdi));
            if (mydata.test != null)
            {
                foreach (Bolum b in mydata.test.testBolumler.Bolumlerim)
                {
                    Console.WriteLine("  " + b.bolumAdi + ": [" + b.bolumOgrenciCevaplari + "] D " + b.bolumDogru + " Y " + b.bolumYanlis + " B " + b.bolumBos + " Net " + b.bolumNet.ToString("F2"));
                }
            }
            if (mydata.ogrenci != null)
            {
                Console.WriteLine("Student: D " + mydata.ogrenci.toplamDogru + " Y " + mydata.ogrenci.toplamYanlis + " B " + mydata.ogrenci.toplamBos + " Net " + mydata.ogrenci.toplamNet.ToString("F2") + " Puan " + mydata.ogrenci.toplamPuan.ToString("F2"));
            }
            Console.WriteLine("Sheets kept: KTT " + mydata.kttOgrenciler.Count + ", YGS " + mydata.ygsOgrenciler.Count);
        }
        if (ekran is yayinitem)
        {
            Console.WriteLine("secilenTestNo: " + mydata.secilenTestNo + ", sheets: " + string.Join(" ", mydata.ogrDersCevaplar.Select(d => d.Length)));
        }
        if (ekran is RequestDemo1 istek)
        {
            Console.WriteLine("Status: " + istek.Status + ", Message: " + istek.Message);
            Console.WriteLine("Responce: " + (istek.Responce == null ? "null" : JsonMapper.ToJson(istek.Responce)));
        }
        Texture2D gosterilen = go.GetComponent<Renderer>().material.mainTexture as Texture2D;
        if (gosterilen != null)
        {
            File.WriteAllBytes(cikti, gosterilen.EncodeToPNG());
            Console.WriteLine("Shown texture saved: " + cikti);
        }
    }
}
