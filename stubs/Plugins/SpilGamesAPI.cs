// Stands in for the Spil Games web portal API: game breaks, the more-games page and the store links, asked of
// the hosting page. It records each request and sends nothing; the portal stand-in has no Amazon link.
using System.Collections.Generic;
using UnityEngine;

public class SpilGamesAPI : MonoBehaviour
{
	public static SpilGamesAPI instance;
	public static readonly List<string> requests = new List<string>();

	void Awake() { instance = this; }

	public void GameBreak() { requests.Add("GameBreak"); }
	public void ShowSpilMoreGames() { requests.Add("ShowSpilMoreGames"); }
	public bool OpenAmazonLink() { requests.Add("OpenAmazonLink"); return false; }
	public void OpenGooglePlayLink() { requests.Add("OpenGooglePlayLink"); }
	public void OpenAppStoreLink() { requests.Add("OpenAppStoreLink"); }
}
