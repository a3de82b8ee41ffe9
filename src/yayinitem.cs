/*
 * Turns a list item's object name into a number. On click it stores a selection string based on
 * that number, prepares empty answer arrays in mydata and loads another scene.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class yayinitem : MonoBehaviour
{
    bool oneTime = false;
    int id;

    void Start()
    {
    }

    void Update()
    {
        // The name is checked each frame until it differs from "Item", then parsed once; oneTime
        // stops further checks even if parsing fails.
        if (!oneTime)
        {

            if (transform.name!="Item")
            {
                oneTime = true;
                try
                {
                    // A name that is not an integer leaves id at 0, so onclick then changes no
                    // selection.
                    id = int.Parse(transform.name);
                }
                catch (System.Exception)
                {
                }
            }
        }
    }

    public void onclick()
    {
        // Ids 1 to 10 give a ten-character string of zeros with a single '1' at position id, so 3
        // gives "0010000000"; any other id keeps mydata's previous value.
        if (id == 1)
        {
            mydata.secilenTestNo = "1000000000";
        }
        else if (id == 2)
        {
            mydata.secilenTestNo = "0100000000";
        }
        else if (id ==3)
        {
            mydata.secilenTestNo = "0010000000";
        }
        else if (id ==4)
        {
            mydata.secilenTestNo = "0001000000";
        }
        else if (id ==5)
        {
            mydata.secilenTestNo = "0000100000";
        }
        else if (id ==6)
        {
            mydata.secilenTestNo = "0000010000";
        }
        else if (id ==7)
        {
            mydata.secilenTestNo = "0000001000";
        }
        else if (id ==8)
        {
            mydata.secilenTestNo = "0000000100";
        }
        else if (id ==9)
        {
            mydata.secilenTestNo = "0000000010";
        }
        else if (id ==10)
        {
            mydata.secilenTestNo = "0000000001";
        }
        // Replaced on every click, so earlier answers are dropped; the four new arrays have 40,
        // 40, 20 and 25 slots, all starting as null.
        mydata.ogrDersCevaplar = new List<string[]>();
        mydata.ogrDersCevaplar.Add(new string[40]);
        mydata.ogrDersCevaplar.Add(new string[40]);
        mydata.ogrDersCevaplar.Add(new string[20]);
        mydata.ogrDersCevaplar.Add(new string[25]);

        SceneManager.LoadScene("optikformders");
    }
}
