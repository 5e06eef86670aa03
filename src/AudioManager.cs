using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Plays sounds, each on a new AudioSource: a clip, or a clip by name from Resources "Sounds/".
/// Every source it made is muted while sound effects are off.
/// </summary>
public class AudioManager : MonoBehaviour
{
	public static AudioManager A;

	List<AudioSource> sources = new List<AudioSource>();

	void Awake()
	{
		A = this;
	}

	void Update()
	{
		sources.RemoveAll(s => s == null);
		foreach (AudioSource source in sources)
			source.mute = !PlayerManager.A.isSFX;
	}

	public AudioSource PlaySound(string name, Transform parent = null, bool loop = false, float volume = 1f, bool destroyWhenDone = true, float pitch = 1f)
	{
		AudioClip clip = (AudioClip)Resources.Load("Sounds/" + name, typeof(AudioClip));
		if (clip == null)
			Debug.LogWarning("No sound " + name);
		return PlaySound(clip, parent, loop, volume, destroyWhenDone, pitch);
	}

	/// <summary>
	/// The source sits on a new object at the parent (a child of it), or at the origin without one.
	/// A sound that does not loop can remove its object when it has played. Without a clip the source
	/// stays silent.
	/// </summary>
	public AudioSource PlaySound(AudioClip clip, Transform parent, bool loop, float volume, bool destroyWhenDone, float pitch)
	{
		GameObject go = new GameObject(clip != null ? clip.name : "Sound");
		if (parent != null)
		{
			go.transform.parent = parent;
			go.transform.localPosition = Vector3.zero;
		}
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = clip;
		source.loop = loop;
		source.volume = volume;
		source.pitch = pitch;
		source.mute = !PlayerManager.A.isSFX;
		source.Play();
		sources.Add(source);

		if (destroyWhenDone && !loop)
			Destroy(go, clip != null ? clip.length / Mathf.Max(0.01f, Mathf.Abs(pitch)) : 0f);
		return source;
	}
}
