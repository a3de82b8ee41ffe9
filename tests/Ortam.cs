using System;
using System.IO;
using System.Linq;
using Microsoft.AspNetCore.Builder;
using UnityEngine;
using Xunit;

// mydata and the stand-in's loop are static, as in the app, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a fresh scene and the state the app has when it starts.
/// </summary>
public abstract class Ortam
{
    static WebApplication sunucu;
    protected static string SunucuVerisi;

    protected Ortam()
    {
        mydata.tur = mydata.qr = mydata.userid = mydata.secilenTestNo = string.Empty;
        mydata.Ogrenci = mydata.speechActive = false;
        mydata.yeniOptik = true;
        mydata.test = null;
        mydata.testType = null;
        mydata.ogrenci = null;
        mydata.kttOgrenciler.Clear();
        mydata.ygsOgrenciler.Clear();
        mydata.oncekiSonuclar.Clear();
        mydata.ogrDersCevaplar.Clear();
        Player.CameraImages = null;
        Player.PersistentDataPath = Directory.CreateTempSubdirectory("optik-prefs").FullName;
        Environment.SetEnvironmentVariable("http_proxy", null);
    }

    protected static T Ekran<T>() where T : MonoBehaviour
    {
        return (T)Program.Kur(typeof(T));
    }

    /// <summary>
    /// Starts the web-services stand-in once and points the proxy setting at it.
    /// </summary>
    protected static void Sunucu()
    {
        if (sunucu == null)
        {
            SunucuVerisi = Directory.CreateTempSubdirectory("optik-web").FullName;
            sunucu = WebServices.Server.Create(0, SunucuVerisi);
            sunucu.StartAsync().Wait();
        }
        Environment.SetEnvironmentVariable("http_proxy", sunucu.Urls.First());
    }

    /// <summary>
    /// Points the proxy setting at a port where nothing listens.
    /// </summary>
    protected static void SunucuYok()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:9");
    }
}
