/*
 * Drives a menu screen that can switch to a report panel, checks a three-field feedback form and
 * sends it as an HTTP GET query. gonder checks the fields in order and starts the mesajGonder
 * coroutine only when all three are filled. The coroutine then shows success or failure in txtinfo
 * once the request finishes.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.UI;
using UnityEngine.SceneManagement;



public class vcore : MonoBehaviour
{
    
    public EasyTween btn1,btn2,btn3,btn4,btn5,btn6;




    public InputField inpAd, inpMail, inpNot;
    public Text txtinfo;




    public CanvasGroup cgVerticalList;
    public CanvasGroup cgRaporAl;

    void Start()
    {
        // When mydata.tur is "2", the list group is hidden and made non-clickable and the report
        // group is shown; changing alpha alone would leave the hidden buttons receiving clicks.
        // Otherwise both groups keep their scene settings.
        if (mydata.tur == "2")
        {
            cgVerticalList.alpha = 0.0f;
            cgVerticalList.blocksRaycasts = false;

            cgRaporAl.alpha = 1.0f;
            cgRaporAl.blocksRaycasts = true;

        }




    }

    void Update()
    {



    }



    public void gonder()
    {
        // Only the first empty field is reported.
        if (inpAd.text == string.Empty)
        {
            txtinfo.text = "Ad Soyad bölümü boş bırakılamaz.";
        }
        else if (inpMail.text == string.Empty)
        {
            txtinfo.text = "Mail bölümü boş bırakılamaz.";
        }
        else if (inpNot.text == string.Empty)
        {
            txtinfo.text = "Not bölümü boş bırakılamaz.";
        }
        else
        {
            StartCoroutine(mesajGonder());
        }
    }

    public void puanhesapla()
    {
        SceneManager.LoadScene("puanhesapla");
    }


    IEnumerator mesajGonder()
    {

        // Spaces become underscores before URL escaping, so the note arrives with underscores
        // rather than encoded spaces.
        string not = inpNot.text.Replace(" ", "_");

        string url = "http://feedback.example/run.php?mail=" + WWW.EscapeURL(inpMail.text) + "&isim=" + WWW.EscapeURL(inpAd.text) + "&mesaj=" + WWW.EscapeURL(not);

        Debug.Log(url);

        // Appended after the log line, so the logged URL lacks this suffix, and mydata.qr is added
        // without escaping.
        url += mydata.qr;

        WWW www = new WWW(url);



        // Suspends the coroutine until the request completes or fails; error is null only on
        // success.
        yield return www;


        if (www.error == null)
        {
            txtinfo.text = "Mesajınız gönderildi.";
        }
        else
        {
            txtinfo.text = "Mesajınız gönderilemedi. Bunun nedeni internet bağlantınız olabilir.";
        }
    }
}
