/*
 * Checks that a sprite fade set up by hand on a bare object lowers the sprite's alpha over time,
 * makes its body kinematic and then destroys the object. Time passes by running the engine host
 * for a counted number of fixed frames.
 */
using System;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>The game's jobs that rest on the outside libraries: tweens.</summary>
[Collection("Engine")]
public class LibsTests
{
	static FadeOutSpriteOverTime MakeFadingSprite(float fadeSeconds)
	{
		var parent = new GameObject("Rubble");
		var go = new GameObject("Rock");
		go.transform.SetParent(parent.transform);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Rigidbody2D>();
		var fade = go.AddComponent<FadeOutSpriteOverTime>();
		// TimeToFadeOut is a private instance field, so reflection sets it to the test's fade
		// length.
		typeof(FadeOutSpriteOverTime).GetField("TimeToFadeOut", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(fade, fadeSeconds);
		return fade;
	}

	[Fact]
	public void FadingSpriteTweensItsAlphaDownThenIsDestroyed()
	{
		Program.Start(false);
		FadeOutSpriteOverTime fade = MakeFadingSprite(0.5f);
		SpriteRenderer sprite = fade.GetComponent<SpriteRenderer>();
		GameObject go = fade.gameObject;
		fade.StartFadeOut();
		// One second of waiting, then half a second of fading.
		RunSeconds(1.2f);
		Assert.InRange(sprite.color.a, 0.2f, 0.8f);
		Assert.True(go.GetComponent<Rigidbody2D>().isKinematic);
		RunSeconds(0.5f);
		Assert.Equal(0f, sprite.color.a);
		// Unity's overloaded == reports a destroyed object as null.
		Assert.True(go == null);
	}

	static void RunSeconds(float seconds)
	{
		// Rounds up so that at least the asked time passes: 0.5 s over a 0.2 s step runs 3 frames.
		int frames = (int)Math.Ceiling(seconds / EngineHost.FrameStep);
		EngineHost.RunFrames(frames);
	}
}
