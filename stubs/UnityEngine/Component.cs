// Stand-in for UnityEngine.Component and UnityEngine.Behaviour: a part of a GameObject, with the Unity 4
// shortcuts (transform, rigidbody, renderer, audio, collider, light, camera) and the enabled flag.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectValue;

		public GameObject gameObject { get { return gameObjectValue; } }
		public Transform transform { get { return gameObjectValue.transform; } }

		public override string name
		{
			get { return gameObjectValue.name; }
			set { gameObjectValue.name = value; }
		}

		public string tag
		{
			get { return gameObjectValue.tag; }
			set { gameObjectValue.tag = value; }
		}

		/// <summary>
		/// A tag that is not defined just fails this comparison, whereas Unity reports an undefined
		/// tag as an error.
		/// </summary>
		public bool CompareTag(string tag) { return gameObjectValue.tag == tag; }

		public Rigidbody rigidbody { get { return gameObjectValue.rigidbody; } }
		public Collider collider { get { return gameObjectValue.collider; } }
		public Renderer renderer { get { return gameObjectValue.renderer; } }
		public AudioSource audio { get { return gameObjectValue.audio; } }
		public Light light { get { return gameObjectValue.light; } }
		public Camera camera { get { return gameObjectValue.camera; } }

		public Component GetComponent(Type type) { return gameObjectValue.GetComponent(type); }
		public T GetComponent<T>() where T : Component { return gameObjectValue.GetComponent<T>(); }
		public Component GetComponent(string type) { return gameObjectValue.GetComponent(type); }
		public Component[] GetComponents(Type type) { return gameObjectValue.GetComponents(type); }
		public T[] GetComponents<T>() where T : Component { return gameObjectValue.GetComponents<T>(); }
		public Component GetComponentInChildren(Type type) { return gameObjectValue.GetComponentInChildren(type); }
		public T GetComponentInChildren<T>() where T : Component { return gameObjectValue.GetComponentInChildren<T>(); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false) { return gameObjectValue.GetComponentsInChildren(type, includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) where T : Component { return gameObjectValue.GetComponentsInChildren<T>(includeInactive); }
		public Component GetComponentInParent(Type type) { return gameObjectValue.GetComponentInParent(type); }
		public T GetComponentInParent<T>() where T : Component { return gameObjectValue.GetComponentInParent<T>(); }

		public void SendMessage(string methodName) { gameObjectValue.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { gameObjectValue.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { gameObjectValue.SendMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;

		public bool enabled
		{
			get { return enabledValue; }
			set
			{
				if (enabledValue == value) return;
				enabledValue = value;
				if (this is MonoBehaviour && !destroyed) Engine.Refresh(gameObjectValue);
			}
		}
	}
}
