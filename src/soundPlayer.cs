using System.Collections;
using UnityEngine;

/// <summary>
/// Plays the scanners' clips through the AudioSource on its object: 1 when a sheet is read, 2 when
/// no answer key is found for it. Each routine ends when its clip has played.
/// </summary>
[RequireComponent(typeof(AudioSource))]
public class soundPlayer : MonoBehaviour
{
    public IEnumerator SpeechPlay(int n)
    {
        return Cal("Sesler/konusma" + n);
    }

    public IEnumerator BipPlay(int n)
    {
        return Cal("Sesler/bip" + n);
    }

    IEnumerator Cal(string yol)
    {
        AudioSource kaynak = GetComponent<AudioSource>();
        kaynak.clip = Resources.Load<AudioClip>(yol);
        kaynak.Play();
        while (kaynak.isPlaying)
        {
            yield return null;
        }
    }
}
