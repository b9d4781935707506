using UnityEngine;
using System.Collections;

namespace PriraDor
{
	/// <summary>
	/// Menu sounds of the SDK: sound effects played by name, the menu music with its cross-fades,
	/// and the music and sound mute flags, kept in PlayerPrefs (SoundTrackManager mirrors them in
	/// battle). The object is kept across scenes until Destroy is called.
	/// </summary>
	public class SoundManager : MonoBehaviour
	{
		// Stored as SoundTrackManager's MUSIC_ON/MUSIC_OFF and SOUND_ON/SOUND_OFF: 0 on, 1 off.
		private const string MUSIC_KEY = "music_mute";
		private const string SOUND_KEY = "sound_mute";

		// Set in the inspector: [0] the map and menu music, [1] the music played when leaving a game.
		public AudioClip[] musicClips = new AudioClip[2];

		// Set in the inspector: the sound effects, found by their clip names ("click1", "popup_show"...).
		public AudioClip[] sfxClips = new AudioClip[0];

		private AudioSource musicSource;

		private static SoundManager mInstance;

		public static SoundManager Instance
		{
			get
			{
				if (mInstance == null)
				{
					mInstance = FindObjectOfType<SoundManager>();

					if (mInstance == null)
					{
						GameObject go = new GameObject("SoundManager");
						mInstance = go.AddComponent<SoundManager>();
					}

					DontDestroyOnLoad(mInstance.gameObject);
				}
				return mInstance;
			}
		}

		public static bool IsMusicMute
		{
			get
			{
				return PlayerPrefs.GetInt(MUSIC_KEY, 0) == 1;
			}
		}

		public static bool IsSoundMute
		{
			get
			{
				return PlayerPrefs.GetInt(SOUND_KEY, 0) == 1;
			}
		}

		public static void ToggleMusic()
		{
			PlayerPrefs.SetInt(MUSIC_KEY, IsMusicMute ? 0 : 1);
			PlayerPrefs.Save();

			if (mInstance != null)
			{
				mInstance.ApplyMusicMute();
			}
		}

		public static void ToggleSound()
		{
			PlayerPrefs.SetInt(SOUND_KEY, IsSoundMute ? 0 : 1);
			PlayerPrefs.Save();
		}

		void Awake()
		{
			musicSource = gameObject.AddComponent<AudioSource>();
			musicSource.loop = true;
		}

		public void playSfx(string sfxName)
		{
			if (IsSoundMute)
			{
				return;
			}

			foreach (AudioClip clip in sfxClips)
			{
				if (clip != null && clip.name == sfxName)
				{
					AudioSource.PlayClipAtPoint(clip, transform.position);
					return;
				}
			}
		}

		public void doMusicCrossFade(AudioClip clip, float duration)
		{
			doMusicCrossFade(clip, duration, duration);
		}

		/// <summary>
		/// Fades the current music out, then plays the clip, fading it in (unless music is muted).
		/// </summary>
		public void doMusicCrossFade(AudioClip clip, float fadeOutTime, float fadeInTime)
		{
			StopAllCoroutines();
			StartCoroutine(CrossFade(clip, fadeOutTime, fadeInTime));
		}

		IEnumerator CrossFade(AudioClip clip, float fadeOutTime, float fadeInTime)
		{
			yield return StartCoroutine(Fade(musicSource.volume, 0, fadeOutTime));

			musicSource.Stop();
			musicSource.clip = clip;

			if (clip == null || IsMusicMute)
			{
				yield break;
			}

			musicSource.Play();

			yield return StartCoroutine(Fade(0, 1, fadeInTime));
		}

		IEnumerator Fade(float from, float to, float time)
		{
			float t = 0;
			while (t < time)
			{
				musicSource.volume = Mathf.Lerp(from, to, t / time);
				yield return null;
				t += Time.deltaTime;
			}
			musicSource.volume = to;
		}

		void ApplyMusicMute()
		{
			if (IsMusicMute)
			{
				musicSource.Stop();
			}
			else if (musicSource.clip != null && !musicSource.isPlaying)
			{
				musicSource.volume = 1;
				musicSource.Play();
			}
		}

		/// <summary>
		/// Stops the menu sounds and removes them (before a game scene, which has its own).
		/// </summary>
		public void Destroy()
		{
			mInstance = null;
			Destroy(gameObject);
		}
	}
}
