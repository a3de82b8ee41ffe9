/*
 * Builds JSON test-result records, posts them to a server script, and keeps the reply text in
 * sonuc as a link that buttonclick opens. openPDf and openPDfOgr show the panel, hide the button
 * and start a coroutine. On success, the coroutine makes the button visible and clickable again,
 * so the link can be opened only after a reply. sonuc is the state shared between the coroutines
 * and buttonclick.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class getmepdf : MonoBehaviour
{
    string sonuc = string.Empty;
    string json;
    [System.Serializable]
    public class jsonObject
    {
        public List<gonderClass> myList = new List<gonderClass>();
    }
    List<gonderClass> mList = new List<gonderClass>();
    public CanvasGroup buton;
    public CanvasGroup panel;
    public Text pdfDurum;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Sends one record for every entry in mydata.kttOgrenciler.
    /// </summary>
    public void openPDf()
    {
        panel.alpha = 1;
        panel.blocksRaycasts = true;
        buton.alpha = 0;
        buton.blocksRaycasts = false;
        StartCoroutine(sendit());
    }
    /// <summary>
    /// Sends a single record built from mydata.ogrenci.
    /// </summary>
    public void openPDfOgr()
    {
        panel.alpha = 1;
        panel.blocksRaycasts = true;
        buton.alpha = 0;
        buton.blocksRaycasts = false;
        StartCoroutine(senditOgr());
    }
    public void PanelKapat()
    {
        panel.alpha = 0;
        panel.blocksRaycasts = false;
    }
    /// <summary>
    /// Opens sonuc only when, after trimming, it parses as an absolute http or https URI. Before
    /// any reply sonuc is empty, and nothing happens.
    /// </summary>
    public void buttonclick()
    {
        string link = sonuc.Trim();
        System.Uri uri;
        if (System.Uri.TryCreate(link, System.UriKind.Absolute, out uri)
            && (uri.Scheme == System.Uri.UriSchemeHttp || uri.Scheme == System.Uri.UriSchemeHttps))
        {
            Application.OpenURL(link);
        }
    }

    IEnumerator sendit()
    {
        List<gonderClass> mList = new List<gonderClass>();
        foreach (OgrenciClass di in mydata.kttOgrenciler)
        {

            gonderClass g = new gonderClass();
            g.Bos = di.toplamBos;
            g.Dogru = di.toplamDogru;
            g.Yanlis = di.toplamYanlis;
            g.Net = di.toplamNet;
            g.Puan = di.toplamPuan;
            g.testno = di.test.testKodu;
            g.testadi = di.test.testAdi;
            g.testbaslik = di.test.testBaslik;
            // The texture is encoded as PNG and then as Base64 text so it can travel inside the
            // JSON string field optik.
            g.optik = System.Convert.ToBase64String(di.isim.EncodeToPNG());
            mList.Add(g);
        }
        jsonObject jo = new jsonObject();
        jo.myList = mList;
        // JsonUtility cannot serialize a bare List at the top level, so the list is wrapped in
        // jsonObject.
        json = JsonUtility.ToJson(jo);
        Debug.Log("vvv"+json);

        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "text/json");

        WWW www;

        // Passing a body makes WWW send a POST with the given headers.
        www = new WWW("http://www.zenvero.com/teas/pdf.php", encoding.GetBytes(json), postHeader);

        yield return www;

        // A null or whitespace-only error counts as success; the reply body is kept in sonuc and
        // the button is shown. On error the button stays hidden.
        if (www.error == null || www.error.Trim() == string.Empty)
        {
            Debug.Log(www.text);
            sonuc = www.text;
            pdfDurum.text = "PDF hazır.\n Lütfen butona tıklayınız.";
            buton.alpha = 1;
            buton.blocksRaycasts = true;

        }
        else
        {
            Debug.Log(www.error);
            pdfDurum.text = "İnternet bağlantınızı kontrol ediniz!";

        }


    }



    IEnumerator senditOgr()
    {
            OgrenciClass o = mydata.ogrenci;
            gonderClass g = new gonderClass();
            // These counts come only from the first section in Bolumlerim, while Puan is the
            // overall total.
            g.Bos = o.test.testBolumler.Bolumlerim[0].bolumBos;
            g.Dogru = o.test.testBolumler.Bolumlerim[0].bolumDogru;
            g.Yanlis = o.test.testBolumler.Bolumlerim[0].bolumYanlis;
            g.Net = o.test.testBolumler.Bolumlerim[0].bolumNet;
            g.Puan = o.toplamPuan;
            g.testno = o.test.testKodu;
            g.testadi = o.test.testAdi;
            g.testbaslik = o.test.testBaslik;
            g.optik = System.Convert.ToBase64String(o.optik.EncodeToPNG());
            mList.Add(g);
        jsonObject jo = new jsonObject();
        jo.myList = mList;
        // Here the single record g is serialized rather than the wrapper, so the request body is
        // one object, not a list.
        json = JsonUtility.ToJson(g);
        Debug.Log("vvv" + json);

        System.Text.UTF8Encoding encoding = new System.Text.UTF8Encoding();

        Dictionary<string, string> postHeader = new Dictionary<string, string>();
        postHeader.Add("Content-Type", "text/json");

        WWW www;

        www = new WWW("http://www.zenvero.com/teas/pdfOgr.php", encoding.GetBytes(json), postHeader);

        yield return www;

        if (www.error == null || www.error.Trim() == string.Empty)
        {
            Debug.Log(www.text);
            sonuc = www.text;
            pdfDurum.text = "PDF hazır.\n Lütfen butona tıklayınız.";
            buton.alpha = 1;
            buton.blocksRaycasts = true;

        }
        else
        {
            Debug.Log(www.error);
            pdfDurum.text = "İnternet bağlantınızı kontrol ediniz!";

        }


    }


}
/// <summary>
/// Serializable record sent to the server; ono and adi are not assigned anywhere in this code.
/// </summary>
[System.Serializable]
public class gonderClass
{
    public string testadi;
    public string testbaslik;
    public string testno;
    public string optik;
    public string ono;
    public string adi;
    public int Dogru;
    public int Yanlis;
    public int Bos;
    public float Net;
    public float Puan;
}
