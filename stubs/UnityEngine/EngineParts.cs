// Stands in for the Unity engine's internals: the per-frame work of the engine's own components that are not
// scripts: agents walking, audio and animation time (Frame, after the Update pass), cameras rendering (Render,
// after LateUpdate); and the reset of their global settings for Host.Reset.
using System;
using System.Reflection;

namespace UnityEngine
{
	internal static class EngineParts
	{
		internal static void Frame(float dt)
		{
			foreach (NavMeshAgent agent in Engine.LiveComponents<NavMeshAgent>()) agent.Step(dt);
			foreach (AudioSource source in Engine.LiveComponents<AudioSource>()) source.Step(dt);
			foreach (Animation animation in Engine.LiveComponents<Animation>()) animation.Step(dt);
		}

		// Each enabled camera renders: enabled scripts on its object get OnRenderImage(source, destination)
		// with a screen-sized source and the screen (null) as destination.
		internal static void Render()
		{
			Type[] signature = { typeof(RenderTexture), typeof(RenderTexture) };
			foreach (Camera cam in Engine.LiveComponents<Camera>())
				foreach (MonoBehaviour mb in cam.GetComponents<MonoBehaviour>())
				{
					MethodInfo m = mb.GetType().GetMethod("OnRenderImage", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, signature, null);
					if (m == null || !mb.isOn) continue;
					RenderTexture source = RenderTexture.GetTemporary(Screen.width, Screen.height);
					try { m.Invoke(mb, new object[] { source, null }); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
					RenderTexture.ReleaseTemporary(source);
				}
		}

		internal static void Reset()
		{
			Physics.Reset();
			RenderSettings.Reset();
			QualitySettings.Reset();
			AudioListener.volume = 1f;
			Shader.globalMaximumLOD = int.MaxValue;
			Shader.keywords.Clear();
		}
	}
}
