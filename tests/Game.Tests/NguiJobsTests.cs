using UnityEngine;
using Xunit;

// The NGUI helper components, on the NGUI and engine stand-ins.
public class NguiJobsTests
{
	static GameObject Child(GameObject parent, string name)
	{
		var go = new GameObject(name);
		// A null parent leaves the object at the root.
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	[Fact]
	public void AnimatedAlphaAndColorDriveTheirWidgetAndPanelEveryFrame()
	{
		Fresh.Run();
		var panel = Child(null, "Panel");
		panel.AddComponent<UIPanel>();
		var fade = panel.AddComponent<AnimatedAlpha>();
		var label = Child(panel, "Label").AddComponent<UILabel>();
		label.text = "Hello";
		var tint = label.gameObject.AddComponent<AnimatedColor>();
		tint.color = Color.red;
		// A frame must run before the animated values reach the widget and panel.
		Host.Step();
		Assert.Equal(Color.red, label.color);
		Assert.Contains("Hello", Host.Screen());

		fade.alpha = 0f;
		tint.color = Color.green;
		Host.Step();
		Assert.Equal(0f, panel.GetComponent<UIPanel>().alpha);
		Assert.Equal(Color.green, label.color);
		// Panel alpha 0 hides the label's text from the screen.
		Assert.DoesNotContain("Hello", Host.Screen());
	}

	[Fact]
	public void FadeControlsHackFollowsTheFadingSourcePanel()
	{
		Fresh.Run();
		var source = Child(null, "Source").AddComponent<UIPanel>();
		var controls = Child(null, "Controls").AddComponent<UIPanel>();
		var hack = Child(null, "Hack").AddComponent<FadeControlsHack>();
		hack.sourcePanel = source;
		hack.controlPanel = controls;
		TweenAlpha.Begin(source.gameObject, 1f, 0f);
		Host.Wait(0.5f);
		// Halfway through a one-second fade the control alpha is near 0.5. The range allows for
		// frame steps.
		Assert.InRange(controls.alpha, 0.3f, 0.7f);
		Host.Wait(1f);
		Assert.Equal(0f, controls.alpha);
	}

	[Fact]
	public void SetColorTintFadeInWhitensOnlyInTheFirstFiveSeconds()
	{
		Fresh.Run();
		var early = Child(null, "Early").AddComponent<UISprite>();
		early.color = Color.red;
		early.gameObject.AddComponent<SetColorTintFadeIn>();
		Host.Step();
		Assert.Equal(Color.white, early.color);

		// After five seconds a newly added fade-in leaves its colour alone.
		Host.Wait(5f);
		var late = Child(null, "Late").AddComponent<UISprite>();
		late.color = Color.red;
		late.gameObject.AddComponent<SetColorTintFadeIn>();
		Host.Step();
		Assert.Equal(Color.red, late.color);
	}

	[Fact]
	public void SetColorOnSelectionTakesTheChosenColour()
	{
		Fresh.Run();
		var sprite = Child(null, "Swatch").AddComponent<UISprite>();
		sprite.gameObject.AddComponent<SetColorOnSelection>();
		sprite.gameObject.SendMessage("OnSelectionChange", "Blue");
		Assert.Equal(Color.blue, sprite.color);
		sprite.gameObject.SendMessage("OnSelectionChange", "Purple");
		// "Purple" is not a colour it knows, so the last colour stays.
		Assert.Equal(Color.blue, sprite.color);
	}

	[Fact]
	public void SpinWithMouseTurnsItsTargetAndCancelsTheClick()
	{
		Fresh.Run();
		var car = Child(null, "Car");
		var spinner = Child(null, "Turntable");
		spinner.AddComponent<SpinWithMouse>().target = car.transform;
		Host.Step();
		UICamera.currentTouch = new UICamera.MouseOrTouch();
		spinner.SendMessage("OnDrag", new Vector2(100f, 0f));
		// A 100-pixel drag to the right turns the target by −50 degrees, shown as 310 in 0..360.
		// The turntable itself does not turn.
		Assert.Equal(310f, car.transform.localEulerAngles.y, 2);
		Assert.Equal(0f, spinner.transform.localEulerAngles.y, 2);
		// The drag clears the click notification, so releasing does not count as a click.
		Assert.Equal(UICamera.ClickNotification.None, UICamera.currentTouch.clickNotification);
	}

	[Fact]
	public void SpringPanelSpringsToItsTargetInRealTimeAndCallsOnFinished()
	{
		Fresh.Run();
		var go = Child(null, "ScrollView");
		var panel = go.AddComponent<UIPanel>();
		panel.clipRange = new Vector4(0f, 0f, 300f, 200f);
		Host.Step();
		// With time scale 0, the spring still moving shows it runs on real time.
		Time.timeScale = 0f;
		bool finished = false;
		SpringPanel.Begin(go, new Vector3(0f, 200f, 0f), 8f).onFinished = () => finished = true;
		Host.Wait(0.2f);
		float y = go.transform.localPosition.y;
		Assert.InRange(y, 20f, 199f);
		// The clip offset is the negative of the position, so the clipped content stays in place.
		Assert.Equal(-y, panel.clipRange.y, 3);
		Assert.False(finished);
		Host.Wait(2f);
		Assert.True(finished);
		Assert.Equal(new Vector3(0f, 200f, 0f), go.transform.localPosition);
		Assert.Equal(-200f, panel.clipRange.y, 2);
		// The spring disables itself on arrival.
		Assert.False(go.GetComponent<SpringPanel>().enabled);
	}

	[Fact]
	public void PlayIdleAnimationsPlaysIdleAndCrossFadesToVariations()
	{
		Fresh.Run();
		var character = Child(null, "Character");
		var anim = Child(character, "Model").AddComponent<Animation>();
		anim.wrapMode = WrapMode.Loop;
		// "wave" lacks the shared prefix, so it is never picked as a variation.
		foreach (string name in new[] { rd.cW() + "Look", rd.cW() + "Stretch", rd.cW(), "wave" })
			anim.AddClip(new AnimationClip { name = name, length = 1f }, name);
		character.AddComponent<PlayIdleAnimations>();
		Host.Step();
		// With two variations the first pick is the second one (a repeat of clip 0 steps on).
		Assert.True(anim.IsPlaying(rd.cW()));
		Assert.True(anim.IsPlaying(rd.cW() + "Stretch"));
		Assert.False(anim.IsPlaying(rd.cW() + "Look"));
		// Up to 500 frames for the next variation to start.
		for (int i = 0; i < 500 && !anim.IsPlaying(rd.cW() + "Look"); i++) Host.Step();
		Assert.True(anim.IsPlaying(rd.cW()));
		Assert.True(anim.IsPlaying(rd.cW() + "Look"));
		Assert.False(anim.IsPlaying(rd.cW() + "Stretch"));
		Assert.False(anim.IsPlaying("wave"));
	}
}
