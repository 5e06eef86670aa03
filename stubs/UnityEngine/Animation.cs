// Stand-in for Unity's legacy Animation, AnimationClip, AnimationState and WrapMode: nothing is posed; each
// state keeps its layer, time and whether it plays, advanced each frame (EngineParts.Frame).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Default = 0, Once = 1, Clamp = 1, Loop = 2, PingPong = 4, ClampForever = 8 }

	public sealed class AnimationClip : Object
	{
		public float length;
	}

	public sealed class AnimationState
	{
		internal bool playing;
		internal float time;
		internal WrapMode wrapMode;
		public AnimationClip clip;
		public string name;
		public int layer;
		public float speed = 1f;
	}

	public sealed class Animation : Behaviour, IEnumerable
	{
		internal readonly List<AnimationState> states = new List<AnimationState>();
		internal AnimationClip clipValue;
		internal WrapMode wrapModeValue;
		internal bool started;

		// The default clip, played automatically when the object starts.
		public AnimationClip clip { get { return clipValue; } set { clipValue = value; } }
		public WrapMode wrapMode { get { return wrapModeValue; } set { wrapModeValue = value; foreach (AnimationState s in states) s.wrapMode = value; } }

		public IEnumerator GetEnumerator() { return states.ToArray().GetEnumerator(); }

		AnimationState State(string name) { return states.Find(s => s.name == name); }

		public void AddClip(AnimationClip clip, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { clip = clip, name = newName, wrapMode = wrapModeValue });
		}

		public bool IsPlaying(string name) { AnimationState s = State(name); return s != null && s.playing; }

		// Starts the state from the beginning (unless already playing), stopping the others on its layer.
		public bool Play(string animation)
		{
			started = true;
			AnimationState state = State(animation);
			if (state == null) { Debug.Log("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState s in states)
				if (s != state && s.layer == state.layer) s.playing = false;
			if (!state.playing) state.time = 0f;
			state.playing = true;
			return true;
		}

		// No blending is drawn, so a cross-fade switches at once.
		public void CrossFade(string animation) { Play(animation); }

		internal void Step(float dt)
		{
			if (!started)
			{
				started = true;
				if (clipValue != null && State(clipValue.name) != null) Play(clipValue.name);
			}
			foreach (AnimationState s in states)
			{
				if (!s.playing) continue;
				s.time += dt * s.speed;
				float length = s.clip != null ? s.clip.length : 0f;
				if (s.time < length || s.wrapMode == WrapMode.Loop || s.wrapMode == WrapMode.PingPong || s.wrapMode == WrapMode.ClampForever) continue;
				s.playing = false;
				s.time = 0f;
			}
		}
	}
}
