// The jobs that need only the engine: each test builds its GameObjects, adds the component as a scene
// would hold it and steps the engine's frame loop.
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

public class EngineJobsTests : IDisposable
{
	/// <summary>
	/// Each test starts from a fresh engine. Dispose resets the web-player flags that the
	/// AntiHotlink test sets.
	/// </summary>
	public EngineJobsTests() { Fresh.Run(); }
	public void Dispose() { Host.isWebPlayer = false; Host.absoluteURL = ""; }

	/// <summary>
	/// Colours match when the summed RGB difference is under 0.01. Alpha is ignored.
	/// </summary>
	static void Near(Color e, Color a) { Assert.True(Mathf.Abs(e.r - a.r) + Mathf.Abs(e.g - a.g) + Mathf.Abs(e.b - a.b) < 0.01f, e + " != " + a); }
	/// <summary>
	/// Maps pitch from 0..360 into -180..180, so 355 reads as -5.
	/// </summary>
	static float Pitch(Transform t) { float x = t.localEulerAngles.x; return x > 180 ? x - 360 : x; }
	/// <summary>
	/// Returns a body with a collider and a rigidbody that stays where it is put, since it has no
	/// gravity.
	/// </summary>
	static GameObject Body(Vector3 pos)
	{
		GameObject go = new GameObject("car");
		go.AddComponent<BoxCollider>();
		go.AddComponent<Rigidbody>().useGravity = false;
		go.transform.position = pos;
		return go;
	}

	[Fact]
	public void Spawner_PutsAFallenObjectBackAtSpawnPosition()
	{
		GameObject go = new GameObject("car");
		go.AddComponent<Rigidbody>();
		Spawner s = go.AddComponent<Spawner>();
		s.spawnPosition = new Vector3(1, 2, 3);
		s.minHeight = -5;
		bool respawned = false;
		float lastY = 2;
		// Over 150 steps the object falls and must reappear at x 1, z 3, never below minHeight. A
		// rise in y marks a respawn.
		for (int i = 0; i < 150; i++) {
			Host.Step();
			Vector3 p = go.transform.position;
			Assert.True(p.y >= s.minHeight && p.x == 1 && p.z == 3, p.ToString());
			respawned |= p.y > lastY;
			lastY = p.y;
		}
		Assert.True(respawned);
	}

	[Fact]
	public void SpawnPoint_IsOccupiedOnlyWhileABodyStaysInIts5x5x7TriggerBox()
	{
		SpawnPoint sp = new GameObject("spawn").AddComponent<SpawnPoint>();
		// The car's unit box spans 2.7..3.7 in x, which is clear of the trigger's half-width of
		// 2.5. At z 3.6 it spans 3.1..4.1 and overlaps the half-depth of 3.5.
		GameObject car = Body(new Vector3(3.2f, 0, 0));
		Host.Step(2);
		BoxCollider box = sp.GetComponent<BoxCollider>();
		Assert.True(box.isTrigger);
		Assert.Equal(new Vector3(5, 5, 7), box.size);
		Assert.False(sp.isOccupied);
		car.transform.position = new Vector3(0, 0, 3.6f);
		Host.Step(2);
		Assert.True(sp.isOccupied);
		car.transform.position = new Vector3(0, 0, 20);
		Host.Step(2);
		Assert.False(sp.isOccupied);
	}

	[Fact]
	public void FlickerLight_KeepsChangingIntensityRangeAndColour()
	{
		GameObject go = new GameObject("lamp");
		Light l = go.AddComponent<Light>();
		l.intensity = 1;
		l.range = 10;
		FlickerLight f = go.AddComponent<FlickerLight>();
		int changes = 0;
		// Twenty quarter-second samples are taken. At least 18 must change intensity, range and
		// colour together, each within the component's limits.
		for (int i = 0; i < 20; i++) {
			float i0 = l.intensity, r0 = l.range;
			Color c0 = l.color;
			Host.Wait(0.25f);
			Assert.False(f.isOnTimeEnabled);
			Assert.InRange(l.intensity, f.minIntensity, f.maxIntensity);
			Assert.InRange(l.range, f.minRange, f.maxRange);
			if (l.intensity != i0 && l.range != r0 && l.color != c0) changes++;
		}
		Assert.True(changes >= 18, "changes: " + changes);
	}

	[Fact]
	public void AtmoXfade_FadesTowardNightWhileABodyIsInsideAndBackAfterItLeaves()
	{
		Light sun = new GameObject("sun").AddComponent<Light>();
		sun.intensity = 0.85f;
		GameObject zone = new GameObject("tunnel");
		BoxCollider box = zone.AddComponent<BoxCollider>();
		box.isTrigger = true;
		box.size = new Vector3(10, 10, 10);
		AtmoXfade x = zone.AddComponent<AtmoXfade>();
		x.horizon = new Material(Shader.Find("Skybox"));
		x.sun = sun;
		x.SecondsForFade = 1;
		// The car starts 50 away, outside the 10-wide zone.
		GameObject car = Body(new Vector3(0, 0, 50));
		car.collider.sharedMaterial = new PhysicMaterial("phys_ladder");
		Host.Step(2);
		Near(x.dayFogColor, RenderSettings.fogColor);
		car.transform.position = Vector3.zero;
		Host.Wait(1.5f);
		Near(x.nightSkyColor, x.horizon.GetColor("_SkyColor"));
		Near(x.nightBottomColor, sun.color);
		Near(x.nightFogColor, RenderSettings.fogColor);
		Assert.Equal(x.nightFogDensity, RenderSettings.fogDensity, 3);
		Assert.Equal(x.dayIntensity, sun.intensity, 3);
		car.transform.position = new Vector3(0, 0, 50);
		Host.Wait(1.5f);
		Near(x.daySkyColor, x.horizon.GetColor("_SkyColor"));
		Near(x.dayBottomColor, sun.color);
		Near(x.dayFogColor, RenderSettings.fogColor);
		Assert.Equal(x.nightIntensity, sun.intensity, 3);
	}

	[Fact]
	public void Fog_SetRenderQueue_ShaderQuality_SetTheirValues()
	{
		new GameObject("fog").AddComponent<Fog>().fogColor = Color.red;
		GameObject water = new GameObject("water");
		Material a = new Material(Shader.Find("Diffuse")), b = new Material(Shader.Find("Diffuse"));
		water.AddComponent<MeshRenderer>().sharedMaterials = new Material[] { a, b };
		// Render queues are applied to the materials in order.
		water.AddComponent<SetRenderQueue>().renderQueueArray = new int[] { 3001, 3002 };
		new GameObject("quality").AddComponent<ShaderQuality>();
		// Quality level 2 must give a global maximum LOD of 300.
		QualitySettings.SetQualityLevel(2);
		Host.Step();
		Assert.Equal(Color.red, RenderSettings.fogColor);
		Assert.Equal(3001, a.renderQueue);
		Assert.Equal(3002, b.renderQueue);
		Assert.Equal(300, Shader.globalMaximumLOD);
	}

	[Fact]
	public void FakeHinge_SwingsWithItsParentsMotionWithinItsLimits()
	{
		GameObject car = new GameObject("car"), door = new GameObject("door");
		// The door is hinged 1 to the side of the car. With no spring force, it swings only from
		// the car's motion.
		door.transform.parent = car.transform;
		door.transform.localPosition = new Vector3(1, 0, 0);
		FakeHinge h = door.AddComponent<FakeHinge>();
		h.hingeAxis = HingeAxis.X_Axis;
		h.sprintForce = 0;
		Host.Step(10);
		Assert.Equal(0f, Pitch(door.transform));
		float max = 0;
		for (int i = 0; i < 200; i++) {
			// The car slides back and forth on z by up to 40. The door's pitch must stay within
			// its limits and reach the maximum.
			car.transform.position = new Vector3(0, 0, Mathf.Sin(i * 0.1f) * 40);
			Host.Step();
			float a = Pitch(door.transform);
			Assert.InRange(a, h.minAngle - 0.01f, h.maxAngle + 0.01f);
			max = Mathf.Max(max, Mathf.Abs(a));
		}
		Assert.True(max > h.maxAngle - 0.1f, "max " + max);
	}

	[Fact]
	public void Spin_TurnsAtRotationsPerSecondThroughTheRigidbodyWhenThereIsOne()
	{
		GameObject a = new GameObject("a"), b = new GameObject("b");
		// 0.25 turns per second for one second is 90 degrees, both on the plain transform and
		// through the kinematic rigidbody.
		a.AddComponent<Spin>().rotationsPerSecond = new Vector3(0, 0.25f, 0);
		Rigidbody rb = b.AddComponent<Rigidbody>();
		rb.isKinematic = true;
		b.AddComponent<Spin>().rotationsPerSecond = new Vector3(0, 0.25f, 0);
		Host.Wait(1);
		Assert.InRange(a.transform.eulerAngles.y, 88, 92);
		Assert.InRange(rb.rotation.eulerAngles.y, 88, 92);
		Assert.InRange(b.transform.eulerAngles.y, 88, 92);
	}

	[Fact]
	public void MouseLook_TurnsWithTheMouseAndClampsPitch()
	{
		Transform cam = new GameObject("cam").AddComponent<MouseLook>().transform;
		Host.Step();
		// Yaw must land on 30 after two steps of Mouse X 1. Five steps of Mouse Y 2 must stop at
		// the -60 pitch clamp, with yaw left unchanged.
		Host.SetAxis("Mouse X", 1);
		Host.Step(2);
		Assert.InRange(cam.localEulerAngles.y, 29.9f, 30.1f);
		Host.SetAxis("Mouse X", 0);
		Host.SetAxis("Mouse Y", 2);
		Host.Step(5);
		Assert.InRange(Pitch(cam), -60.1f, -59.9f);
		Assert.InRange(cam.localEulerAngles.y, 29.9f, 30.1f);
	}

	[Fact]
	public void SmoothCameraOrbit_CirclesItsTargetAtItsDistance()
	{
		Transform target = new GameObject("target").transform, cam = new GameObject("cam").transform;
		target.position = new Vector3(10, 0, 0);
		cam.position = new Vector3(10, 0, -5);
		// The component is added while the object is inactive, so the target is set before the
		// component wakes.
		cam.gameObject.SetActive(false);
		cam.gameObject.AddComponent<SmoothCameraOrbit>().target = target;
		cam.gameObject.SetActive(true);
		Host.Step();
		Vector3 first = cam.position;
		Host.Wait(2);
		// Two seconds later the camera must still be 5 from the target, have moved 2 to 10 around
		// it, and face it.
		Assert.InRange(Vector3.Distance(cam.position, target.position), 4.99f, 5.01f);
		Assert.InRange(Vector3.Distance(cam.position, first), 2f, 10f);
		Assert.InRange(Vector3.Angle(cam.forward, target.position - cam.position), 0, 0.1f);
	}

	[Fact]
	public void HTLiquidSpriteSheet_ShowsTheNextFrameAtFrameRate()
	{
		// 2x2 sheet of 2x2-pixel frames; frames run from the top row down, left to right.
		Color[] frames = { Color.red, Color.green, Color.blue, Color.white }, px = new Color[16];
		// Rows run from the bottom, so i/8==0 is the bottom two rows and i%4<2 the left two
		// pixels. px[5] is blue and px[10] is green.
		for (int i = 0; i < 16; i++) px[i] = frames[(i / 8 == 0 ? 2 : 0) + (i % 4 < 2 ? 0 : 1)];
		Texture2D sheet = new Texture2D(4, 4);
		sheet.SetPixels(px);
		GameObject go = new GameObject("liquid");
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Diffuse"));
		go.renderer.material.SetTexture("_MainTex", sheet);
		HTLiquidSpriteSheet s = go.AddComponent<HTLiquidSpriteSheet>();
		s.dividerX = s.dividerY = 2;
		s.numberOfImages = 4;
		s.frameRate = 10;
		s.tiling = Vector2.one;
		Host.Step();
		// Checking half a frame in keeps each check mid-frame. The shown pixel must cycle through
		// the four frames in order and wrap after the fourth.
		Host.Wait(0.05f);
		for (int k = 0; k < 6; k++) {
			Assert.Equal(frames[k % 4], ((Texture2D)go.renderer.material.GetTexture("_MainTex")).GetPixels(0, 0, 2, 2)[3]);
			Host.Wait(0.1f);
		}
	}

	[Fact]
	public void FadeOutTintColor_FadesTheTintThenDestroysTheObject()
	{
		GameObject go = new GameObject("skid");
		go.AddComponent<MeshRenderer>().material = new Material(Shader.Find("Particles/Additive"));
		go.renderer.material.SetColor(rd.gY(), Color.white);
		// With fadeSpeed 1, alpha is about 0.5 after half a second and the object is gone by 1.1
		// s.
		go.AddComponent<FadeOutTintColor>().fadeSpeed = 1;
		Host.Wait(0.5f);
		Assert.InRange(go.renderer.material.GetColor(rd.gY()).a, 0.4f, 0.6f);
		Host.Wait(0.6f);
		// Unity's == reports a destroyed object as null.
		Assert.True(go == null);
	}

	[Fact]
	public void SliderScaler_ScalesToTheScreenAspect()
	{
		GameObject go = new GameObject("slider");
		go.transform.localScale = new Vector3(1, 2, 3);
		go.AddComponent<SliderScaler>();
		Host.Step();
		// With the 1280x720 screen this is 1536*1280/720 - 1239, about 1491.67.
		Assert.Equal(1536f * Screen.width / Screen.height - 1239f, go.transform.localScale.x, 2);
		Assert.Equal(2, go.transform.localScale.y);
	}

	[Fact]
	public void FpsCounter_CountsFramesOverASecondAndF1TogglesItsLabel()
	{
		FpsCounter c = new GameObject("fps").AddComponent<FpsCounter>();
		Host.Wait(1.5f);
		// The field is non-public, so it is read by reflection.
		Assert.InRange((float)typeof(FpsCounter).GetField("result", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(c), 50, 52);
		// The count is printed in a hidden number format: only the label's presence is seen.
		Predicate<string> label = s => s.StartsWith(rd.gW());
		Assert.Contains(Host.Screen(), label);
		// F1 toggles on key down, so it must be released and pressed again to bring the label
		// back.
		Host.SetKey(KeyCode.F1, true);
		Host.Step();
		Assert.DoesNotContain(Host.Screen(), label);
		Host.SetKey(KeyCode.F1, false);
		Host.Step();
		Host.SetKey(KeyCode.F1, true);
		Host.Step();
		Assert.Contains(Host.Screen(), label);
	}

	[Fact]
	public void MeshContainer_RestoresVerticesAndNormals_ArrayHelper_AddsAndDeletes()
	{
		Mesh m = new Mesh();
		m.vertices = new Vector3[] { Vector3.zero, Vector3.up };
		m.normals = new Vector3[] { Vector3.back, Vector3.back };
		MeshContainer mc = new MeshContainer(m);
		m.vertices = new Vector3[] { Vector3.one, Vector3.one };
		m.normals = new Vector3[] { Vector3.up, Vector3.up };
		// Update writes back the vertices and normals taken at construction.
		mc.Update();
		Assert.Equal(new Vector3[] { Vector3.zero, Vector3.up }, m.vertices);
		Assert.Equal(new Vector3[] { Vector3.back, Vector3.back }, m.normals);

		int[] a = null;
		ArrayHelper.AddArrayElement(ref a, 1);
		// An element added with no value is 0, so the array becomes [1, 0, 3] and deleting index 0
		// leaves [0, 3]. Deleting index 2 then changes nothing and logs the index.
		ArrayHelper.AddArrayElement(ref a);
		ArrayHelper.AddArrayElement(ref a, 3);
		ArrayHelper.DeleteArrayElement(ref a, 0);
		Assert.Equal(new[] { 0, 3 }, a);
		ArrayHelper.DeleteArrayElement(ref a, 2);
		Assert.Equal(new[] { 0, 3 }, a);
		Assert.Contains(Host.log, l => l.Contains("index 2"));
	}

	[Fact]
	public void AntiHotlink_SendsAWebPlayerOnAnotherHostToTheFailAddress()
	{
		Host.isWebPlayer = true;
		Host.absoluteURL = "http://tmp.studio.example/play.html";
		// The first address opens nothing. The second opens gotoifFail with the page address
		// appended between "!URL=" and "!".
		AntiHotlink.TestPiracy();
		Assert.Empty(Host.openedURLs);
		Host.absoluteURL = "http://copies.example/play.html";
		AntiHotlink.TestPiracy();
		Assert.Equal(AntiHotlink.gotoifFail + "!URL=http://copies.example/play.html!", Assert.Single(Host.openedURLs));
	}
}
