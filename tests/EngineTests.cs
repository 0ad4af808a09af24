using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Xunit;

[Collection("Engine")]
public class EngineTests
{
	/// <summary>Notes the messages the engine sends it.</summary>
	public class Probe : MonoBehaviour
	{
		public List<string> Seen = new List<string>();
		public int Ticks;
		void OnTriggerEnter2D(Collider2D other) => Seen.Add("enter");
		void OnTriggerStay2D(Collider2D other) => Seen.Add("stay");
		void OnTriggerExit2D(Collider2D other) => Seen.Add("exit");
		public IEnumerator Tick()
		{
			while (true)
			{
				Ticks++;
				yield return null;
			}
		}
	}

	[Fact]
	public void TriggersEnterStayAndExitCoroutinesEndWithTheirOwnerAndClipEventsFallDueAfterTheirTrigger()
	{
		EngineHost.Reset();
		// A trigger box with a body over a circle: enter, stay, exit when it moves off; back on it, enter; the box
		// switched off and on leaves and enters anew.
		GameObject area = new GameObject("Area");
		area.AddComponent<BoxCollider2D>().isTrigger = true;
		area.AddComponent<Rigidbody2D>();
		Probe probe = new GameObject("Probe").AddComponent<Probe>();
		probe.gameObject.AddComponent<CircleCollider2D>();
		EngineHost.RunFrames(2);
		area.transform.position = new Vector3(5, 0, 0);
		EngineHost.RunFrame();
		area.transform.position = Vector3.zero;
		EngineHost.RunFrame();
		area.GetComponent<BoxCollider2D>().enabled = false;
		area.GetComponent<BoxCollider2D>().enabled = true;
		EngineHost.RunFrame();
		Assert.Equal(new[] { "enter", "stay", "exit", "enter", "exit", "enter" }, probe.Seen);

		// An attack clip's event falls due three frames after its trigger.
		probe.Seen.Clear();
		EngineHost.RegisterClipEvent<Probe>("Attack0", 3, p => p.Seen.Add("hit"));
		probe.gameObject.AddComponent<Animator>().SetTrigger("Attack0");
		EngineHost.RunFrames(2);
		Assert.DoesNotContain("hit", probe.Seen);
		EngineHost.RunFrames(2);
		Assert.Contains("hit", probe.Seen);

		// A coroutine ends with its object.
		probe.StartCoroutine(probe.Tick());
		EngineHost.RunFrames(3);
		Object.Destroy(probe.gameObject);
		EngineHost.RunFrame();
		int ticks = probe.Ticks;
		EngineHost.RunFrames(3);
		Assert.Equal(ticks, probe.Ticks);
	}
}
