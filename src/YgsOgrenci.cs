/*
 * On start, fills six UI text fields with the first six entries of mydata.ogrenci.test.ygsPuanlar,
 * each shown with two decimals.
 */
using UnityEngine;
using UnityEngine.UI;
public class YgsOgrenci : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        // "F2" rounds to two decimals, e.g. 312.456 becomes "312.46", using the current culture's
        // decimal separator; fewer than six scores throws on the first missing index.
        ygs1.text = mydata.ogrenci.test.ygsPuanlar[0].ToString("F2");
        ygs2.text = mydata.ogrenci.test.ygsPuanlar[1].ToString("F2");
        ygs3.text = mydata.ogrenci.test.ygsPuanlar[2].ToString("F2");
        ygs4.text = mydata.ogrenci.test.ygsPuanlar[3].ToString("F2");
        ygs5.text = mydata.ogrenci.test.ygsPuanlar[4].ToString("F2");
        ygs6.text = mydata.ogrenci.test.ygsPuanlar[5].ToString("F2");
    }
    // Update is called once per frame
    void Update()
    {

    }
    public Text ygs1;
    public Text ygs2;
    public Text ygs3;
    public Text ygs4;
    public Text ygs5;
    public Text ygs6;
}
