/*
 * Plays background music and one-shot effects, gated by two flags that Awake reads from
 * PriraDor.SoundManager's mute state. Most effect methods return early when soundEnable is false;
 * otherwise they call AudioSource.PlayClipAtPoint, usually at the world origin with a fixed
 * volume. Play(int) instead draws from soundCustomList, which Awake builds from soundList in the
 * same order. It will not restart a clip until the Replay coroutine clears that clip's flag after
 * the clip's length. SaveMusicSetting and SaveSoundSetting toggle the stored setting and then
 * re-read it, rather than flipping the flags locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// Pairs a clip with a busy flag. Play sets the flag and Replay clears it, so a clip played through
/// Play never overlaps itself.
/// </summary>
public class AudioClipCustom : MonoBehaviour
{
    public AudioClip audioClip;
    [HideInInspector]
    public bool isPlaying;
}

public class SoundTrackManager : MonoBehaviour {

    const int MUSIC_ON = 0;
    const int MUSIC_OFF = 1;
    const int SOUND_ON = 0;
    const int SOUND_OFF = 1;


    public List<AudioClip> soundList;

    public AudioSource musicBG;
    public AudioClip troopAppear;
    public AudioClip enemyAppear;
    public AudioClip magicFire;
    public AudioClip magicIce;
    public AudioClip bulletSword;
    public AudioClip bulletSwordDap;
    public AudioClip bulletArrow;
    public AudioClip bomb;
    public AudioClip enemyDieStyle01;
    public AudioClip enemyDieStyle02;
    public AudioClip enemyDieStyle03;

    [HideInInspector]
    public bool musicEnable;
    [HideInInspector]
    public bool soundEnable;


    /// <summary>
    /// These four values are indexes into soundList, passed to Play by PlayAttack. Reordering
    /// soundList in the Inspector changes which clip each one plays, and soundList needs at least
    /// four entries for index 3.
    /// </summary>
    [HideInInspector]
    public int bulletSword0 = 0;

    [HideInInspector]
    public int bulletSwordDap0 = 1;

    [HideInInspector]
    public int bulletArrow0 = 2;
    [HideInInspector]
    public int bulletSwordDam0 = 3;

    public AudioClip horseSpawn;
    public AudioClip lionSpawn;
    public AudioClip tigerSpawn;
    public AudioClip dragonSpawn;
    public AudioClip rhinoSpawn;
    public AudioClip khunglongSpawn;
    public AudioClip win;
    public AudioClip lose;
    public AudioClip click;
    public AudioClip explodeCastle;
    public AudioClip troopDie;
    public AudioClip explodeCatapult;
    public AudioClip bossAngry;
    public AudioClip bossFireMagicLand;
    public AudioClip alert;
    public AudioClip upgradeAge;
    public AudioClip getstar;

    /// <summary>
    /// Entry i wraps soundList[i]; the list is filled once in Awake.
    /// </summary>
    List<AudioClipCustom> soundCustomList = new List<AudioClipCustom>();

    private static SoundTrackManager instance;

    public static SoundTrackManager GetInstance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType<SoundTrackManager>();
            }

            return instance;
        }
    }

    void Awake()
    {
        musicEnable = !PriraDor.SoundManager.IsMusicMute;
        soundEnable = !PriraDor.SoundManager.IsSoundMute;

        foreach (AudioClip audio in soundList)
        {
            AudioClipCustom audioCustom = new AudioClipCustom();
            audioCustom.audioClip = audio;
            soundCustomList.Add(audioCustom);
        }

    }

    public void PlayMusic()
    {
        if (!musicEnable) return;
        // Looping is set on every call, so the music repeats even if the AudioSource was set up
        // not to loop.
        musicBG.loop = true;
        musicBG.Play();
    }

    public void PlaySound(AudioClip audioClip, Transform trans)
    {
        if (!soundEnable) return;
        // Plays at the given transform's position, so trans must not be null.
        AudioSource.PlayClipAtPoint(audioClip, trans.position);
    }

    public void StopMusic()
    {
        if (musicBG.isPlaying)
            musicBG.Stop();
    }

    public void SaveMusicSetting()
    {
        // Toggling first and then reading IsMusicMute keeps musicEnable equal to the stored
        // setting. The music then starts or stops at once to match.
        PriraDor.SoundManager.ToggleMusic();
        musicEnable = !PriraDor.SoundManager.IsMusicMute;
        if (musicEnable)
        {
            PlayMusic();
        }else
        {
            StopMusic();
        }
    }

    public void SaveSoundSetting()
    {
        PriraDor.SoundManager.ToggleSound();
        // Only later calls are gated; one-shot clips that are already playing keep playing.
        soundEnable = !PriraDor.SoundManager.IsSoundMute;
    }

    public void Play(int id)
    {
        if (!soundEnable) return;
        // ElementAt throws ArgumentOutOfRangeException when id is outside soundCustomList. A clip
        // still flagged as playing turns the call into a no-op. Volume is fixed at 0.65.
        AudioClipCustom clip = soundCustomList.ElementAt(id);
        if (clip.isPlaying) return;
        clip.isPlaying = true;
        AudioSource.PlayClipAtPoint(clip.audioClip, Vector3.zero,0.65f);
        // The coroutine is started by name with the clip as its argument. WaitForSeconds uses
        // scaled time, so while Time.timeScale is 0 the flag stays set and the clip cannot replay.
        StartCoroutine("Replay", clip);
    }

    IEnumerator Replay(AudioClipCustom audio)
    {
        yield return new WaitForSeconds(audio.audioClip.length);
        audio.isPlaying = false;
    }

    public void PlayAttack(TroopType type)
    {
        if (!soundEnable) return;
        // Sword plays index 0, Axe 1, Arrow 2 and Spear 3. The other listed types, and any
        // unlisted value, play nothing.
        switch (type)
        {
            case TroopType.None:
                break;
            case TroopType.Sword:
                Play(GetInstance.bulletSword0);
                break;
            case TroopType.Arrow:
                Play(GetInstance.bulletArrow0);
                break;
            case TroopType.SiegeUnitSiegeWorkshop:
                break;
            case TroopType.Tower:
                break;
            case TroopType.Wall:
                break;
            case TroopType.Axe:
                Play(GetInstance.bulletSwordDap0);
                break;
            case TroopType.Spear:
                Play(GetInstance.bulletSwordDam0);
                break;
            default:
                break;
        }
    }

    public void PlaySoundSpawn(SoundTroopType type)
    {
        if (!soundEnable) return;
        // Every spawn sound plays at the origin at volume 0.6; unlisted types are silent.
        switch (type)
        {
            case SoundTroopType.Horse:
                AudioSource.PlayClipAtPoint(horseSpawn, Vector3.zero,0.6f);
                break;
            case SoundTroopType.Lion:
                AudioSource.PlayClipAtPoint(lionSpawn, Vector3.zero, 0.6f);
                break;
            case SoundTroopType.Tiger:
                AudioSource.PlayClipAtPoint(tigerSpawn, Vector3.zero, 0.6f);
                break;
            case SoundTroopType.TroopSound:
                AudioSource.PlayClipAtPoint(troopAppear, Vector3.zero, 0.6f);
                break;
            case SoundTroopType.EnemySound:
                AudioSource.PlayClipAtPoint(enemyAppear, Vector3.zero, 0.6f);
                break;
            case SoundTroopType.Dragon:
                AudioSource.PlayClipAtPoint(dragonSpawn, Vector3.zero, 0.6f);
                break;
            case SoundTroopType.Rhino:
                AudioSource.PlayClipAtPoint(rhinoSpawn, Vector3.zero, 0.6f);
                break;
            case SoundTroopType.KhungLong:
                AudioSource.PlayClipAtPoint(khunglongSpawn, Vector3.zero, 0.6f);
                break;
            default:
                break;
        }
    }

    public void PlaySoundWin()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(win, Vector3.zero);
    }

    public void PlaySoundLose()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(lose, Vector3.zero);
    }

    public void PLayButtonClick()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(click, Vector3.zero);
    }

    public void PlayExplodeCastle()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(explodeCastle, Vector3.zero);
    }

    public void PlayExplodeCatapult()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(explodeCatapult, Vector3.zero);
    }


    public void PlayDie(string tag)
    {
        if (!soundEnable) return;
        // Uses an exact string match: only the enemy tag gets enemyDieStyle02. Any other tag, null
        // included, plays troopDie. Both play at volume 0.7.
        if (string.Equals(tag, Constants.TAG_PriraRio_ENEMIES))
        {
            AudioSource.PlayClipAtPoint(enemyDieStyle02, Vector3.zero,0.7f);
        }
        else
        {
            AudioSource.PlayClipAtPoint(troopDie, Vector3.zero, 0.7f);
        }
    }

    public void PlayBossAngry()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(bossAngry, Vector3.zero);
    }


    public void PlayBossFireMagicLand()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(bossFireMagicLand, Vector3.zero);
    }

    public void PlayAlert()
    {
        if (!soundEnable) return;
        // Spawner.SpawnAlert calls this when a timed level alert fires.
        AudioSource.PlayClipAtPoint(alert, Vector3.zero,0.6f);
    }

    public void PlayUpgradeAge()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(upgradeAge, Vector3.zero, 0.6f);
    }

    public void PLayGetStar()
    {
        if (!soundEnable) return;
        AudioSource.PlayClipAtPoint(getstar, Vector3.zero);
    }

}
