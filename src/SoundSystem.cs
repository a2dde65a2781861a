/*
 * Plays background music and named one-shot effects through two AudioSources. In Start it
 * registers itself as Global.instance.sound, which is how other code reaches it. Each named method
 * passes its clip to PlaySound, which plays only while playSFX is true.
 */
using UnityEngine;

public class SoundSystem : MonoBehaviour
{
    public AudioSource sfxSource;
    public AudioSource bgmSource;

    [Header("BGM")]
    public AudioClip bgm;

    [Header("SFX")]
    public AudioClip noMerge, discard, mergeDefault, merge2048, mergeWildCard, outerGlow,menu, levelup, gameOver;
    public bool playBGM = true, playSFX = true;

    void Start()
    {
        Global.instance.sound = this;

        RestartBGM();
    }

    public void NoMerge()
    {
        PlaySound(noMerge);
    }

    public void Discard()
    {
        PlaySound(discard);
    }

    public void MergeDefault()
    {
        PlaySound(mergeDefault);
    }

    public void Merge2048()
    {
        PlaySound(merge2048);
    }

    public void MergeWildCard()
    {
        PlaySound(mergeWildCard);
    }

    public void OuterGlow()
    {
        PlaySound(outerGlow);
    }

    public void Menu()
    {
        PlaySound(menu);
    }

    public void LevelUp()
    {
        PlaySound(levelup);
    }

    public void GameOver()
    {
        PlaySound(gameOver);
    }

    public void PlaySound(AudioClip clip)
    {
        if (playSFX)
        {
            // PlayOneShot lets effects overlap on the one source instead of cutting off the
            // previous clip.
            sfxSource.PlayOneShot(clip);
        }
    }

    public void RestartBGM()
    {
        // Stopping first makes the track restart from its beginning, and when playBGM is false the
        // call just silences the music.
        bgmSource.Stop();

        if (playBGM)
        {
            bgmSource.clip = bgm;
            bgmSource.Play();
        }
    }
}
