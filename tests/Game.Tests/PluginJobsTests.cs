using System.Reflection;
using com.adjust.sdk;
using Rapid.Tools;
using UnityEngine;
using Xunit;

// The plug-in sample and effect scripts and the ad/store/leaderboard joins, run on the stand-ins.
public class PluginJobsTests
{
	static T Add<T>(string name) where T : Component { return new GameObject(name).AddComponent<T>(); }
	static void Click(string label) { Host.Click(label); Host.Step(); }
	/// <summary>
	/// Reflection reaches private fields.
	/// </summary>
	static void Set(object o, string field, object value) { o.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance).SetValue(o, value); }

	[Fact]
	public void ExampleGUI_StartsTracksAndTogglesAdjust()
	{
		Fresh.Run();
		Adjust.setEnabled(true);
		Add<ExampleGUI>("adjust");
		Click("Track event");
		Click("Track response data");
		Click("Track event with parameters");
		Assert.Contains("event: {YourParameterEventToken} key=value foo=bar", Adjust.sent);
		Assert.Contains("Activity kind: event", Host.log);
		Click("Disable");
		Assert.False(Adjust.isEnabled());
		int sent = Adjust.sent.Count;
		Click("Track revenue event");
		// While disabled, tracking sends nothing.
		Assert.Equal(sent, Adjust.sent.Count);
		Assert.Contains("Enable", Host.Screen());
	}

	[Fact]
	public void CameraPathControls_PlayPauseSeekSwitchAndChangeModes()
	{
		Fresh.Run();
		Transform cam = new GameObject("cam").transform;
		CameraPathBezierAnimator p1 = Path(cam, 10), p2 = Path(cam, -10);
		ExternalControlExample control = Add<ExternalControlExample>("control");
		Set(control, "path1", p1);
		Set(control, "path2", p2);
		Host.Step();
		Click(rd.bv());
		Host.Step(10);
		Assert.True(p1.isPlaying && cam.position.x > 1);
		Click(rd.bW());
		Assert.False(p1.isPlaying);
		Click(rd.bx());
		// Seeking places the camera at 7.5 on the 0..10 path.
		Assert.Equal(7.5f, cam.position.x, 3);
		Click(rd.bX());
		Assert.True(p2.isPlaying && !p1.isPlaying);
		Click(rd.CA());
		Click(rd.CD());
		Assert.Equal(CameraPathBezierAnimator.modes.reverse, p2.animationMode);
		Assert.Equal(CameraPathBezier.viewmodes.reverseFollowpath, p2.bezier.viewMode);

		// SimplePathControl: a left click toggles play, a right click restarts the path.
		p1.gameObject.AddComponent<SimplePathControl>();
		MouseClick(KeyCode.Mouse0);
		Assert.True(p1.isPlaying);
		MouseClick(KeyCode.Mouse1);
		// A right click restarts the path near its start and keeps it playing.
		Assert.True(p1.isPlaying && p1.percentage < 0.1f);
	}

	static CameraPathBezierAnimator Path(Transform target, float x)
	{
		CameraPathBezier bezier = Add<CameraPathBezier>("path");
		bezier.points = new[] { Vector3.zero, new Vector3(x, 0, 0) };
		CameraPathBezierAnimator animator = bezier.gameObject.AddComponent<CameraPathBezierAnimator>();
		animator.bezier = bezier;
		animator.animationTarget = target;
		animator.pathTime = 1;
		return animator;
	}

	static void MouseClick(KeyCode button)
	{
		Host.SetKey(button, true);
		Host.Step();
		Host.SetKey(button, false);
		Host.Step();
	}

	[Fact]
	public void GraphExample_LogsValuesAndEvents()
	{
		Fresh.Run();
		Add<GraphExample>("graph");
		Host.Step(3);
		MouseClick(KeyCode.Mouse0);
		// Three steps plus the two in MouseClick give five samples per log.
		Assert.Equal(5, Graph.Instance.logs["FPS"].values.Count);
		Assert.Equal(5, Graph.Instance.logs["Sin -> Cos"].values.Count);
		Assert.Equal("logFPSStyle", Graph.Instance.logs["Sin -> Cos"].style.name);
		Assert.Contains("Left Button", Graph.Instance.logs["MousePos"].events);
	}

	[Fact]
	public void GAEmptyLogger_KeepsAnalyticsSilent()
	{
		Fresh.Run();
		GoogleAnalyticsV3 ga = Add<GoogleAnalyticsV3>("ga");
		ga.logger = new GAEmptyLogger();
		int hits = GoogleAnalyticsV3.hits.Count;
		GoogleAnalyticsV3.getInstance().LogScreen("menu");
		Assert.Equal(hits + 1, GoogleAnalyticsV3.hits.Count);
		// The hit still goes out, but the empty logger writes nothing to the log.
		Assert.Empty(Host.log);
	}

	/// <summary>
	/// Seconds in local time, the same unit stored under "lastad".
	/// </summary>
	static long MinutesAgo(int minutes) { return System.DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond - minutes * 60; }

	[Fact]
	public void Interstitials_ShowAtMostEveryNMinutesWhereAllowed()
	{
		Fresh.Run();
		GameUtils.buildSettings.steam = false;
		Host.platform = RuntimePlatform.Android;
		M2HSPIL ads = Add<M2HSPIL>("ads");
		Host.Step();
		PlayerPrefs.SetString("lastad", MinutesAgo(6).ToString());
		int shown = Chartboost.shown.Count;
		// Six minutes is past the five-minute gap, so one shows and "lastad" moves to now. An
		// immediate second call is too soon.
		Assert.True(ads.CheckShowInterstitialAd(5));
		Assert.Equal(shown + 1, Chartboost.shown.Count);
		Assert.False(ads.CheckShowInterstitialAd(5));

		PlayerPrefs.SetString("lastad", MinutesAgo(6).ToString());
		Tutorial.StartTut();
		// No interstitial during the tutorial, when "B" is set, or on Steam. Each call is made
		// with the gap already passed.
		Assert.False(ads.CheckShowInterstitialAd(5));
		Tutorial.tutorial_state = TutorialState.None;
		PlayerPrefs.SetInt("B", 1);
		Assert.False(ads.CheckShowInterstitialAd(5));
		PlayerPrefs.SetInt("B", 0);
		GameUtils.buildSettings.steam = true;
		Assert.False(ads.CheckShowInterstitialAd(5));
		GameUtils.buildSettings.steam = false;
		Assert.Equal(shown + 1, Chartboost.shown.Count);

		// The web build, from the start: the menu's break asks the portal for one, the garage's comes too soon.
		Play.Start(null, () => { Host.platform = RuntimePlatform.WindowsWebPlayer; Play.Returning(); PlayerPrefs.SetString("lastad", MinutesAgo(10).ToString()); });
		Assert.Equal(new[] { "GameBreak" }, SpilGamesAPI.requests);
		Play.Run("press OnPress_Garage", "wait 2");
		Assert.Equal(2, Application.loadedLevel);
		// The garage's break comes within the gap, so no second request is made.
		Assert.Single(SpilGamesAPI.requests);
	}

	[Fact]
	public void WebMoreGames_OpensSpilMoreGamesOrThePortal()
	{
		Fresh.Run();
		M2HSPIL.WebMoreGames();
		// Without the SpilGamesAPI component it opens the portal URL.
		Assert.Contains(Branding.GetA10URL(), Host.openedURLs);
		Add<SpilGamesAPI>("spil");
		int asked = SpilGamesAPI.requests.Count;
		M2HSPIL.WebMoreGames();
		Assert.Equal("ShowSpilMoreGames", SpilGamesAPI.requests[asked]);
		// With the component it asks the API and opens no further URL.
		Assert.Single(Host.openedURLs);
	}

	[Fact]
	public void Store_PurchaseStaysUnpaidUntilPaidThenIsGranted()
	{
		Fresh.Run();
		GameUtils.buildSettings.steam = false;
		Add<M2HIAP>("iap");
		M2HIAP.BuyPack(13);
		// Buying only starts the purchase. The pack is granted when billing pays.
		Assert.False(ShadyDealerStart.shouldWinShadyDealer);
		Assert.True(Billing.Pay(M2HIAP.productIdentifiers[13]));
		Assert.True(ShadyDealerStart.shouldWinShadyDealer);
		Assert.False(M2HIAP.hasBoughtAdRemove);
		// A second payment for the same purchase is refused.
		Assert.False(Billing.Pay(M2HIAP.productIdentifiers[13]));
	}

	[Fact]
	public void Leaderboards_PostToAndReadFromTheServer()
	{
		Fresh.Run();
		LeaderboardServer.Clear();
		MINEVELLeaderBoards boards = Add<MINEVELLeaderBoards>("boards");
		boards.PostHighScore("Ann", 5000);
		boards.PostHighScore("Bob", 7000);
		boards.PostHighScore("Ann", 3000);
		Assert.False(boards.highscoresReady);
		boards.RetrieveHighscores();
		Assert.True(boards.highscoresReady);
		// One entry per name, highest score first. Ann keeps 5000, not the later 3000.
		Assert.Equal(new[] { "Bob", "Ann" }, boards.highscores.ConvertAll(i => i.name));
		Assert.Equal("5000", boards.weeklyHighscores[1].score);
	}

	[Fact]
	public void ImageEffects_RenderWithTheirMaterials()
	{
		// The menu camera's blur, switched on as the menu starts, stays on.
		Play.Start();
		MotionBlur blur = Camera.main.GetComponent<MotionBlur>();
		Assert.True(blur.enabled);
		GrayscaleEffect gray = Camera.main.gameObject.AddComponent<GrayscaleEffect>();
		gray.shader = Shader.Find("Hidden/ImageEffect");
		gray.m_Rampbitmap = new Texture2D(2, 2);
		gray.m_fadeAmount = 0.3f;
		Host.Step(2);
		Material blurMat = Mat(blur), grayMat = Mat(gray);
		Assert.Equal(0.2f, blurMat.GetFloat("_AccumOrig"), 3);
		Assert.Equal(Screen.height, blurMat.GetTexture("_MainTex").height);
		Assert.Equal(0.3f, grayMat.GetFloat("_RampOffset"));
		Assert.Same(gray.m_Rampbitmap, grayMat.GetTexture("_RampTex"));
	}

	// The material the effect renders with.
	static Material Mat(ImageEffectBase effect) { return (Material)typeof(ImageEffectBase).GetProperty("material", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(effect); }

	[Fact]
	public void Water_DisplacesAndTakesTheSpotLightDirection()
	{
		Fresh.Run();
		GameObject water = new GameObject("water");
		GerstnerDisplace displace = water.AddComponent<GerstnerDisplace>();
		Assert.True(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
		SpecularLighting specular = water.AddComponent<SpecularLighting>();
		Material material = water.GetComponent<WaterBase>().sharedMaterial = new Material(Shader.Find("FX/Water4"));
		specular.spotLight = new GameObject("spot").transform;
		specular.spotLight.rotation = Quaternion.Euler(30, 60, 0);
		Host.Step();
		// The spot light's forward direction is passed to the shader as a vector.
		Assert.Equal((Vector4)specular.spotLight.forward, material.GetVector(rd.bp()));
		displace.enabled = false;
		// Disabling the displacement turns the keyword off again.
		Assert.False(Shader.IsKeywordEnabled("WATER_VERTEX_DISPLACEMENT_ON"));
	}
}
