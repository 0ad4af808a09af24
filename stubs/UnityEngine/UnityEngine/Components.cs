// Stand-in for the game engine (UnityEngine): the drawing, animation and sound components. They keep the values
// the game sets on them; nothing is drawn, animated or played.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum CameraClearFlags { Skybox = 1, Color = 2, SolidColor = 2, Depth = 3, Nothing = 4 }

	public class Camera : Behaviour
	{
		static readonly List<Camera> cameras = new List<Camera>();
		/// <summary>The first enabled camera tagged "MainCamera".</summary>
		public static Camera main
		{
			get
			{
				foreach (var c in Object.FindObjectsOfType<Camera>()) if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}
		public static Camera[] allCameras => Object.FindObjectsOfType<Camera>();
		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; set; }
		public int cullingMask { get; set; } = -1;
		public Color backgroundColor { get; set; }
		public CameraClearFlags clearFlags { get; set; }
		public RenderTexture targetTexture { get; set; }
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public int pixelWidth => Screen.width;
		public int pixelHeight => Screen.height;
		public float aspect => (float)Screen.width / Screen.height;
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
		public Vector3 ViewportToWorldPoint(Vector3 p) => ScreenToWorldPoint(new Vector3(p.x * Screen.width, p.y * Screen.height, p.z));
		public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, p.z);
		public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(p), Vector3.forward);
		public void Render() { }
	}

	public enum RenderMode { ScreenSpaceOverlay, ScreenSpaceCamera, WorldSpace }

	public class Canvas : Behaviour
	{
		public RenderMode renderMode { get; set; }
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool overrideSorting { get; set; }
		public float scaleFactor { get; set; } = 1f;
		public float planeDistance { get; set; } = 100f;
		public bool pixelPerfect { get; set; }
		public Canvas rootCanvas { get { Canvas r = this; for (var t = transform.parent; t != null; t = t.parent) { var c = t.GetComponent<Canvas>(); if (c != null) r = c; } return r; } }
		public bool isRootCanvas => rootCanvas == this;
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
		public Material sharedMaterial { get => material; set => material = value; }
		public Material[] materials { get => new[] { material }; set { if (value != null && value.Length > 0) material = value[0]; } }
		public int sortingOrder { get; set; }
		public string sortingLayerName { get; set; } = "Default";
		public int sortingLayerID { get; set; }
		public bool isVisible => enabled && gameObject.activeInHierarchy;
		public Bounds bounds => new Bounds(transform.position, Vector3.zero);
	}

	public enum SpriteDrawMode { Simple, Sliced, Tiled }

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }
		public Vector2 size { get; set; } = Vector2.one;
		public SpriteDrawMode drawMode { get; set; }
		public SpriteMaskInteraction maskInteraction { get; set; }
	}

	public sealed class SpriteMask : Renderer
	{
		public Sprite sprite { get; set; }
	}

	public sealed class ParticleSystemRenderer : Renderer { }

	public sealed class TextMesh : Component
	{
		public string text { get; set; } = "";
		public Color color { get; set; } = Color.white;
	}

	public class RuntimeAnimatorController : Object
	{
		public AnimationClip[] animationClips => new AnimationClip[0];
	}

	public class AnimatorOverrideController : RuntimeAnimatorController
	{
		readonly Dictionary<string, AnimationClip> overrides = new Dictionary<string, AnimationClip>();
		public AnimatorOverrideController() { }
		public AnimatorOverrideController(RuntimeAnimatorController controller) { runtimeAnimatorController = controller; }
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public AnimationClip this[string name] { get => overrides.TryGetValue(name, out var c) ? c : null; set => overrides[name] = value; }
		public AnimationClip this[AnimationClip clip] { get => this[clip.name]; set => this[clip.name] = value; }
	}

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public bool legacy { get; set; }
	}

	public struct AnimatorStateInfo
	{
		internal string state;
		internal float time;
		public float normalizedTime => time;
		public float length => 0f;
		public bool IsName(string name) => state == name || (state != null && state.EndsWith("." + name));
		public int shortNameHash => Animator.StringToHash(state ?? "");
		public int fullPathHash => Animator.StringToHash(state ?? "");
	}

	/// <summary>Keeps the parameters and the state played; there are no state machines, so a played state counts
	/// as finished (normalized time 1).</summary>
	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		string state = "";
		public float speed { get; set; } = 1f;
		public RuntimeAnimatorController runtimeAnimatorController { get; set; }
		public bool applyRootMotion { get; set; }
		public bool keepAnimatorControllerStateOnDisable { get; set; }
		public static int StringToHash(string name) => name.GetHashCode();
		public void SetTrigger(string name) => parameters[name] = true;
		public void SetTrigger(int id) => parameters[id.ToString()] = true;
		public void ResetTrigger(string name) => parameters.Remove(name);
		public void SetBool(string name, bool value) => parameters[name] = value;
		public bool GetBool(string name) => parameters.TryGetValue(name, out var v) && v is bool b && b;
		public void SetFloat(string name, float value) => parameters[name] = value;
		public float GetFloat(string name) => parameters.TryGetValue(name, out var v) && v is float f ? f : 0f;
		public void SetInteger(string name, int value) => parameters[name] = value;
		public int GetInteger(string name) => parameters.TryGetValue(name, out var v) && v is int i ? i : 0;
		public void Play(string stateName) => state = stateName;
		public void Play(string stateName, int layer) => state = stateName;
		public void Play(string stateName, int layer, float normalizedTime) => state = stateName;
		public void Play(int stateNameHash) => state = stateNameHash.ToString();
		public void Play(int stateNameHash, int layer, float normalizedTime) => state = stateNameHash.ToString();
		public void CrossFade(string stateName, float duration) => state = stateName;
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layer) => new AnimatorStateInfo { state = state, time = 1f };
		public bool IsInTransition(int layer) => false;
		public void Rebind() { }
		public void Update(float deltaTime) { }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip { get; set; }
		public bool isPlaying => false;
		public bool Play() => true;
		public bool Play(string animation) => true;
		public void Stop() { }
	}

	public enum ParticleSystemTriggerEventType { Inside, Outside, Enter, Exit }
	public enum SpriteMaskInteraction { None, VisibleInsideMask, VisibleOutsideMask }

	public sealed class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position { get; set; }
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
			public MinMaxGradient startColor { get => ps.startColor; set => ps.startColor = value; }
			public float duration { get => ps.duration; set => ps.duration = value; }
			public bool loop { get => ps.loop; set => ps.loop = value; }
			public float simulationSpeed { get => ps.simulationSpeed; set => ps.simulationSpeed = value; }
		}
		public struct EmissionModule
		{
			internal ParticleSystem ps;
			public bool enabled { get => ps.emissionEnabled; set => ps.emissionEnabled = value; }
		}
		public struct MinMaxGradient
		{
			public Color color;
			public MinMaxGradient(Color color) { this.color = color; }
			public static implicit operator MinMaxGradient(Color color) => new MinMaxGradient(color);
		}
		internal MinMaxGradient startColor = new MinMaxGradient(Color.white);
		internal float duration = 1f, simulationSpeed = 1f;
		internal bool loop, emissionEnabled = true, playing;
		public MainModule main => new MainModule { ps = this };
		public EmissionModule emission => new EmissionModule { ps = this };
		public bool isPlaying => playing;
		public bool isStopped => !playing;
		public void Play() => playing = true;
		public void Play(bool withChildren) => playing = true;
		public void Stop() => playing = false;
		public void Stop(bool withChildren) => playing = false;
		public void Clear() { }
		public void Clear(bool withChildren) { }
		public void Pause() => playing = false;
	}

	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public float pitch { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying => false;
		public void Play() { }
		public void Stop() { }
		public void Pause() { }
		public void PlayOneShot(AudioClip clip) { }
		public void PlayOneShot(AudioClip clip, float volumeScale) { }
	}

	public enum LightType { Spot, Directional, Point, Area }

	public sealed class Light : Behaviour
	{
		public float intensity { get; set; } = 1f;
		public Color color { get; set; } = Color.white;
		public float range { get; set; } = 10f;
		public LightType type { get; set; } = LightType.Point;
	}
}
