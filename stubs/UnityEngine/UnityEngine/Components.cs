// Stand-in for the game engine (UnityEngine): the drawing, animation and sound components. They keep the values
// the game sets on them; nothing is drawn, animated or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged "MainCamera" (kept while it stays so: the game asks for it many times a frame).</summary>
		public static Camera main
		{
			get
			{
				if (mainCamera != null && mainCamera.isActiveAndEnabled && mainCamera.CompareTag("MainCamera")) return mainCamera;
				foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return mainCamera = c;
				return null;
			}
		}
		static Camera mainCamera;

		public float orthographicSize { get; set; } = 5f;
		public Color backgroundColor { get; set; }
		float UnitsPerPixel => orthographicSize * 2f / Screen.height;

		/// <summary>Orthographic mapping: the screen's centre is the camera's position.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3(c.x + (p.x - Screen.width / 2f) * UnitsPerPixel, c.y + (p.y - Screen.height / 2f) * UnitsPerPixel, c.z + p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			var c = transform.position;
			return new Vector3((p.x - c.x) / UnitsPerPixel + Screen.width / 2f, (p.y - c.y) / UnitsPerPixel + Screen.height / 2f, p.z - c.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 p) { var s = WorldToScreenPoint(p); return new Vector3(s.x / Screen.width, s.y / Screen.height, s.z); }
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), Vector3.forward);
		public void Render() { }
	}

	public class Canvas : Behaviour
	{
		public static void ForceUpdateCanvases() { }
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
		public bool blocksRaycasts { get; set; } = true;
		public bool ignoreParentGroups { get; set; }
	}

	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		public Material material { get; set; } = new Material();
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public SpriteMaskInteraction maskInteraction { get; set; }
	}

	public sealed class SpriteMask : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public class RuntimeAnimatorController : Object { }

	public class AnimatorOverrideController : RuntimeAnimatorController { }

	public struct AnimatorStateInfo
	{
		internal string state;
		public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name));
	}

	/// <summary>Keeps the parameters and the state played; there are no state machines, so a played state counts
	/// as finished (normalized time 1). A trigger set, a bool turned on or a state played starts the clip events that
	/// the start registered under that name (EngineHost.RegisterClipEvent).</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public void SetTrigger(string name) { parameters[name] = true; Engine.StartClip(this, name); }
		public void ResetTrigger(string name) => parameters.Remove(name);
		public void SetBool(string name, bool value) { bool was = GetBool(name); parameters[name] = value; if (value && !was) Engine.StartClip(this, name); }
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public void Play(string stateName) { state = stateName; Engine.StartClip(this, stateName); }
		public void Play(string stateName, int layer) => Play(stateName);
		public void Play(string stateName, int layer, float normalizedTime) => Play(stateName);
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state };
	}

	public enum ParticleSystemTriggerEventType { Inside }
	public enum SpriteMaskInteraction { None, VisibleInsideMask }

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 velocity { get; set; }
			public float remainingLifetime { get; set; }
			public float angularVelocity { get; set; }
			public Vector3 angularVelocity3D { get; set; }
		}
		/// <summary>No particles are simulated: no particle is ever inside a trigger.</summary>
		public int GetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) { particles.Clear(); return 0; }
		public void SetTriggerParticles(ParticleSystemTriggerEventType type, List<Particle> particles) { }

		public struct MainModule
		{
			internal ParticleSystem ps;
			public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
		}

		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
		}

		internal float simulationSpeed = 1f;
		internal bool emissionEnabled = true;
		public MainModule main => new MainModule { ps = this };
		public EmissionModule emission => new EmissionModule { ps = this };
		public void Play() { }
		public void Stop() { }
		public void Clear(bool withChildren) { }
	}

	public sealed class AudioSource : Behaviour { }
}
