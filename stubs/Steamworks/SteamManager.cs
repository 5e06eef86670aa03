// Stands in for Steamworks.NET's SteamManager component (global, as the game uses it): starts the Steam client
// stand-in on first use, keeps itself across scenes and runs Steam's callbacks every frame.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	static SteamManager s_instance;
	bool m_bInitialized;

	static SteamManager Instance
	{
		get
		{
			if (s_instance == null) new GameObject("SteamManager").AddComponent<SteamManager>();
			return s_instance;
		}
	}

	public static bool Initialized { get { return Instance.m_bInitialized; } }

	void Awake()
	{
		if (s_instance != null)
		{
			Destroy(gameObject);
			return;
		}
		s_instance = this;
		DontDestroyOnLoad(gameObject);
		m_bInitialized = SteamAPI.Init();
		if (!m_bInitialized) Debug.LogError("[Steamworks.NET] SteamAPI_Init() failed.");
	}

	void OnDestroy()
	{
		if (s_instance != this) return;
		s_instance = null;
		if (m_bInitialized) SteamAPI.Shutdown();
	}

	void Update()
	{
		if (m_bInitialized) SteamAPI.RunCallbacks();
	}
}
