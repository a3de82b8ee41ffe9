using UnityEngine;

/// <summary>
/// One read sheet: its test with the answers read, the sheet and label images, and the totals.
/// </summary>
public class OgrenciClass
{
    public Test test;
    public Texture2D optik;
    public Texture2D isim;
    public int toplamDogru;
    public int toplamYanlis;
    public int toplamBos;
    public float toplamNet;
    public float toplamPuan;
}
