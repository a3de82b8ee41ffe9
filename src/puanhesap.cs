/*
 * Computes an exam score from four groups of input fields and shows it in txtsonuc. Each group has
 * three fields. When the third field holds a positive number, hesapla uses it directly. Otherwise
 * it takes the first field minus a quarter of the second, clamps the result at zero and usually
 * writes it back into the third field. Per-group limits on the first two fields set an error flag,
 * which replaces the score with a message. Start resets every field to "0", and the OnEdit
 * handlers clamp whichever field is currently selected.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Plain holder of string properties and a list of ders; the empty public constructor lets
/// serializers such as XmlSerializer create instances.
/// </summary>
[Serializable]
public class test_bilgisi
{
    public test_bilgisi() { }
    public string testno { get; set; }
    public string testadi { get; set; }
    public string testbaslik { get; set; }
    public string tcno { get; set; }
    public string il { get; set; }
    public string toplam_puan { get; set; }
    public List<ders> dersler { get; set; }
}



public class puanhesap : MonoBehaviour
{
    /// <summary>
    /// Each line is one subject group: the first two fields feed the first-minus-quarter formula in
    /// hesapla, and the third either holds the group's value or receives it.
    /// </summary>
    public InputField td, ty, tn;
    public InputField sd, sy, sn;
    public InputField md, my, mn;
    public InputField fd, fy, fn;


    /// <summary>
    /// Receives either the formatted score or the input error message.
    /// </summary>
    public Text txtsonuc;


    void Start()
    {
        degerleri_sifirla();
    }
    void Update()
    {

    }
    /// <summary>
    /// Sets all twelve fields to "0", so the first hesapla call sees zero in every third field and
    /// falls back to the formula.
    /// </summary>
    public void degerleri_sifirla()
    {
        this.td.text = "0";
        this.ty.text = "0";
        this.tn.text = "0";

        this.sd.text = "0";
        this.sy.text = "0";
        this.sn.text = "0";

        this.md.text = "0";
        this.my.text = "0";
        this.mn.text = "0";

        this.fd.text = "0";
        this.fy.text = "0";
        this.fn.text = "0";
    }
    public void geri()
    {
        SceneManager.LoadScene("MainMenu");
    }
    public void hesapla()
    {
        // Set when any group's first two fields together exceed that group's limit; later groups
        // never clear it, so one bad group blocks the whole result.
        bool hata = false;

        double turkce = 0, sosyal = 0, matematik = 0, fen = 0;
        double sonuc = 0;
        try
        {
            // A positive value here bypasses the formula; zero or a negative value goes to the
            // else branch. A parse failure anywhere in this try leaves turkce at 0 without setting
            // the error flag.
            double tnn = Convert.ToDouble(this.tn.text.Trim());
            if (tnn > 0)
            {
                turkce = tnn;
            }
            else
            {
                double tdd = Convert.ToDouble(this.td.text.Trim());
                double tyy = Convert.ToDouble(this.ty.text.Trim());
                // Example: 30 and 8 give 30 - 8/4 = 28.
                turkce = tdd - (tyy / 4);
                // This group's limit is 40; 25 and 20 sum to 45 and set the flag, although the
                // value is still computed and written back.
                if ((tdd + tyy) > 40)
                {
                    hata = true;
                }
                if (turkce < 0) turkce = 0;
                // Because the value is written back with two decimals, the next hesapla call takes
                // the positive branch and ignores changes to the first two fields until this field
                // is zero again.
                this.tn.text = turkce.ToString("F2");
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            turkce = 0;
        }
        try
        {
            double snn = Convert.ToDouble(this.sn.text.Trim());
            if (snn > 0)
            {
                sosyal = snn;
            }
            else
            {
                double sdd = Convert.ToDouble(this.sd.text.Trim());
                double syy = Convert.ToDouble(this.sy.text.Trim());
                sosyal = sdd - (syy / 4);
                // This group's limit is 20, matching the bound used by OnEdit20.
                if ((sdd + syy) > 20)
                {
                    hata = true;
                }
                if (sosyal < 0) sosyal = 0;
                this.sn.text = sosyal.ToString("F2");
            }
        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            sosyal = 0;
        }
        try
        {
            double mnn = Convert.ToDouble(this.mn.text.Trim());
            if (mnn > 0)
            {
                matematik = mnn;
            }
            else
            {
                double mdd = Convert.ToDouble(this.md.text.Trim());
                double myy = Convert.ToDouble(this.my.text.Trim());
                matematik = mdd - (myy / 4);
                if ((mdd + myy) > 40)
                {
                    hata = true;
                }
                if (matematik < 0) matematik = 0;
                this.mn.text = matematik.ToString("F2");
            }

        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            matematik = 0;
        }
        try
        {
            double fnn = Convert.ToDouble(this.fn.text.Trim());
            if (fnn > 0)
            {
                fen = fnn;
            }
            else
            {
                double fdd = Convert.ToDouble(this.fd.text.Trim());
                double fyy = Convert.ToDouble(this.fy.text.Trim());
                // This group's result is not written back to fn, so it is recomputed from the
                // first two fields on every call while fn stays at zero or below.
                fen = fdd - (fyy / 4);
                if ((fdd + fyy) > 40)
                {
                    hata = true;
                }
                if (fen < 0) fen = 0;
            }

        }
        catch (Exception ex)
        {
            Debug.Log(ex.ToString());
            fen = 0;
        }

        if (hata)
        {
            this.txtsonuc.text = "Girilen verilerde  hata var!";
        }
        else
        {
            sonuc = 100;
            // Each net point is worth 3.333 on top of a base of 100; a sum of 60 gives 100 +
            // 199.98 = 299.98.
            sonuc = sonuc + (turkce + sosyal + matematik + fen) * (3.333d);
            // A sum of exactly 120 would give 100 + 399.96 = 499.96 through the formula, so this
            // line sets it to 500 instead.
            if ((turkce + sosyal + matematik + fen) == 120) sonuc = 500;
            this.txtsonuc.text = sonuc.ToString("F2");
        }

    }

    /// <summary>
    /// Clamps the selected object's InputField text to the range 0 to 40 and turns unparsable text
    /// into "0". It reads the EventSystem selection rather than taking a parameter, so it only
    /// affects the field that is still selected when it runs.
    /// </summary>
    public void OnEdit40()
    {
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            GameObject oSelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            InputField oInput = oSelected.GetComponent<InputField>();
            try
            {
                double deger = Convert.ToDouble(oInput.text.Trim());
                if (deger > 40)
                {
                    oInput.text = "40";
                }
                else if (deger < 0)
                {
                    oInput.text = "0";
                }

            }
            catch
            {
                oInput.text = "0";
            }
        }
    }
    /// <summary>
    /// Same as OnEdit40, but with an upper bound of 20.
    /// </summary>
    public void OnEdit20()
    {
        if (UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject != null)
        {
            GameObject oSelected = UnityEngine.EventSystems.EventSystem.current.currentSelectedGameObject;
            InputField oInput = oSelected.GetComponent<InputField>();
            try
            {
                double deger = Convert.ToDouble(oInput.text.Trim());
                if (deger > 20)
                {
                    oInput.text = "20";
                }
                else if (deger < 0)
                {
                    oInput.text = "0";
                }

            }
            catch
            {
                oInput.text = "0";
            }
        }
    }




}
