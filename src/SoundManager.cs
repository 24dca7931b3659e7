using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plays the looping background clips and the one-shot game effects by number.
/// </summary>
public class SoundManager : MonoBehaviour
{
    private static SoundManager _singlton;
    public static SoundManager singlton
    {
        get
        {
            if (_singlton == null) { _singlton = FindObjectOfType<SoundManager>(); }
            return _singlton;
        }
    }

    public AudioSource audioFon;
    public AudioSource audioGame;

    public List<AudioClip> listFon;
    // 1 send, 2 arrival, 3 loss, 4 win.
    public List<AudioClip> listGame;

    void Awake()
    {
        _singlton = this;
    }

    public void PlayeSoundFon(int n)
    {
        audioFon.clip = listFon[n];
        audioFon.loop = true;
        audioFon.Play();
    }

    public void PlaySoundGame(int n)
    {
        audioGame.PlayOneShot(listGame[n]);
    }
}
