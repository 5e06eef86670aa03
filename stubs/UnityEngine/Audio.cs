// Stand-in for UnityEngine.AudioSource, AudioClip and AudioListener: no sound is made; a source keeps its
// settings and its play state, which advances with time (EngineParts.Frame).
namespace UnityEngine
{
	public sealed class AudioClip : Object
	{
		internal float lengthValue;

		public float length { get { return lengthValue; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream)
		{
			return new AudioClip { name = name, lengthValue = frequency > 0 ? (float)lengthSamples / frequency : 0f };
		}
	}

	public sealed class AudioSource : Behaviour
	{
		internal AudioClip clipValue;
		internal bool playing, loopValue, muteValue, playOnAwakeValue = true, touched;
		internal float pitchValue = 1f, volumeValue = 1f, timeValue, oneShotLeft;

		public AudioClip clip { get { return clipValue; } set { clipValue = value; } }
		public bool loop { get { return loopValue; } set { loopValue = value; } }
		public bool mute { get { return muteValue; } set { muteValue = value; } }
		public float pitch { get { return pitchValue; } set { pitchValue = value; } }
		public float volume { get { return volumeValue; } set { volumeValue = Mathf.Clamp01(value); } }
		public float time { get { return timeValue; } set { timeValue = value; } }
		public bool isPlaying { get { return playing || oneShotLeft > 0f; } }

		public void Play()
		{
			touched = true;
			playing = clipValue != null;
			timeValue = 0f;
		}

		public void Stop() { touched = true; playing = false; timeValue = 0f; oneShotLeft = 0f; }

		// Plays alongside the source's clip for the one-shot clip's length.
		public void PlayOneShot(AudioClip clip)
		{
			touched = true;
			if (clip != null) oneShotLeft = Mathf.Max(oneShotLeft, clip.length / Mathf.Max(Mathf.Abs(pitchValue), 0.01f));
		}

		// Play on awake the first frame the source is live (unless a script already played or stopped it),
		// then advance the play position, ending or looping at the clip's end.
		internal void Step(float dt)
		{
			if (!touched)
			{
				touched = true;
				if (playOnAwakeValue) Play();
			}
			if (oneShotLeft > 0f) oneShotLeft = Mathf.Max(0f, oneShotLeft - dt);
			if (!playing || clipValue == null) return;
			timeValue += dt * Mathf.Abs(pitchValue);
			if (timeValue < clipValue.length) return;
			if (loopValue && clipValue.length > 0f) timeValue = Mathf.Repeat(timeValue, clipValue.length);
			else { playing = false; timeValue = 0f; }
		}
	}

	public sealed class AudioListener : Behaviour
	{
		public static float volume = 1f;
	}
}
