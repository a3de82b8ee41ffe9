using System.Collections.Generic;

public class Test
{
    public string testKodu;
    public string testAdi;
    public string testBaslik;
    /// <summary>
    /// "YGS", "KTT" or "KTT2".
    /// </summary>
    public string testTipi;
    /// <summary>
    /// The label's place on the straightened sheet: "x|y|w|h|flag", flag "Y" for a sideways label.
    /// </summary>
    public string etiket;
    public Bolumler testBolumler = new Bolumler();
    public FMT testFMT = new FMT();
    public double[] ygsPuanlar;
}

public class Bolumler
{
    public List<Bolum> Bolumlerim = new List<Bolum>();
}

public class Bolum
{
    public string bolumAdi;
    /// <summary>
    /// Only type 1 sections are scored.
    /// </summary>
    public int bolumTipi;
    public string bolumkitapcikTuru;
    /// <summary>
    /// Keys are letters separated by commas, one a question.
    /// </summary>
    public string bolumCevapAnahtari_A;
    public string bolumCevapAnahtari_B;
    /// <summary>
    /// Indexes into the test's fields joined by '+', for example "3+4".
    /// </summary>
    public string bolumCevapFormulu;
    public string bolumOgrenciCevaplari = string.Empty;
    public int bolumDogru;
    public int bolumYanlis;
    public int bolumBos;
    public float bolumNet;
}
