using System.Collections.Generic;
using UnityEngine;

// Audio: a music source and a pool of sound-effect sources.
public class KJCanary : MonoBehaviour
{
	private const int Channels = 16;
	private static KJCanary singleton;

	public string currentTrack;
	private AudioSource music;
	private readonly List<AudioSource> effects = new List<AudioSource>();
	private int steal;

	public static KJCanary Singleton
	{
		get
		{
			if (singleton == null)
			{
				GameObject go = new GameObject("KJCanary");
				DontDestroyOnLoad(go);
				singleton = go.AddComponent<KJCanary>();
				singleton.music = go.AddComponent<AudioSource>();
			}
			return singleton;
		}
	}

	public static AudioSource PlaySoundEffect(string name, bool loop = false)
	{
		return PlaySoundEffect(name, Singleton.transform.position, loop);
	}

	public static AudioSource PlaySoundEffect(string name, Vector3 position, bool loop = false)
	{
		AudioSource source = Singleton.FreeSource();
		source.transform.position = position;
		source.clipName = name;
		source.loop = loop;
		source.Play();
		return source;
	}

	// Each source has its own object so it can sit where its sound is.
	private AudioSource FreeSource()
	{
		foreach (AudioSource s in effects)
		{
			if (!s.isPlaying)
			{
				return s;
			}
		}
		if (effects.Count < Channels)
		{
			GameObject go = new GameObject("KJCanarySound");
			DontDestroyOnLoad(go);
			effects.Add(go.AddComponent<AudioSource>());
			return effects[effects.Count - 1];
		}
		// Every channel busy: take them over in turn.
		steal = (steal + 1) % Channels;
		effects[steal].Stop();
		return effects[steal];
	}

	// Back to the camera, where the scene is heard from.
	public void SetPosition()
	{
		transform.position = Camera.main.transform.position;
	}

	public void SwitchToAmbience()
	{
		PlayTrack("Ambience");
	}

	public void SwitchToCombat()
	{
		PlayTrack("Combat");
	}

	public void SwitchToRendered()
	{
		PlayTrack("Rendered");
	}

	private void PlayTrack(string track)
	{
		if (currentTrack == track && music.isPlaying)
		{
			return;
		}
		currentTrack = track;
		music.clipName = track;
		music.loop = true;
		music.Play();
	}
}
