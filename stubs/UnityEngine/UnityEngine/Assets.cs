// Stand-in for the game engine (UnityEngine): asset bundles (they always load; a prefab is a blank placeholder
// object carrying the game's component of the prefab file's name, other assets are blank objects), and the
// blank asset kinds: Sprite, Texture, Texture2D, RenderTexture, Material, Shader, AudioClip, TextAsset,
// ScriptableObject.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AssetBundle : Object
	{
		static readonly List<AssetBundle> loaded = new List<AssetBundle>();

		public static AssetBundle LoadFromFile(string path)
		{
			var b = new AssetBundle { name = System.IO.Path.GetFileName(path) };
			loaded.Add(b);
			return b;
		}

		public static AssetBundleCreateRequest LoadFromFileAsync(string path)
		{
			var r = new AssetBundleCreateRequest { assetBundle = LoadFromFile(path) };
			r.Finish();
			return r;
		}

		public static void UnloadAllAssetBundles(bool unloadAllObjects) { foreach (var b in loaded.ToArray()) b.Unload(unloadAllObjects); }
		public void Unload(bool unloadAllLoadedObjects) { loaded.Remove(this); }

		public T LoadAsset<T>(string name) where T : Object => (T)Engine.LoadAsset(name, typeof(T));
		public Object LoadAsset(string name) => Engine.LoadAsset(name, typeof(Object));
		/// <summary>The bundle's contents are not here: nothing is listed.</summary>
		public T[] LoadAllAssets<T>() where T : Object => new T[0];
	}

	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	public class ScriptableObject : Object { }

	public enum TextureFormat { RGBA32 = 4, ARGB32 = 5 }
	public enum FilterMode { Point }

	public enum RenderTextureFormat { Default = 7 }
	public enum RenderTextureReadWrite { Linear }

	/// <summary>A texture keeps its pixels in memory (nothing is drawn).</summary>
	public class Texture : Object
	{
		internal Color[] pixels = new Color[0];
		int w, h;
		public virtual int width { get => w; set { w = value; Resize(); } }
		public virtual int height { get => h; set { h = value; Resize(); } }
		public FilterMode filterMode { get; set; }
		void Resize() { if (pixels.Length != w * h) pixels = new Color[Math.Max(0, w * h)]; }
		internal Color Pixel(int x, int y) => pixels.Length == 0 ? Color.clear : pixels[Mathf.Clamp(y, 0, h - 1) * w + Mathf.Clamp(x, 0, w - 1)];
	}

	public class Texture2D : Texture
	{
		public Texture2D(int width, int height) { this.width = width; this.height = height; }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height) { }
		internal Texture2D() : this(1, 1) { }
		/// <summary>
		/// In this stub, coordinates outside the texture are dropped. Unity clamps or repeats them
		/// according to the texture's wrap mode.
		/// </summary>
		public void SetPixel(int x, int y, Color c) { if (x >= 0 && y >= 0 && x < width && y < height) pixels[y * width + x] = c; }
		public Color[] GetPixels() => (Color[])pixels.Clone();
		public void SetPixels(Color[] colors) { Array.Copy(colors, pixels, Math.Min(colors.Length, pixels.Length)); }
		public void Apply() { }
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var src = RenderTexture.active;
			if (src == null) return;
			for (int y = 0; y < (int)source.height; y++)
				for (int x = 0; x < (int)source.width; x++)
					SetPixel(destX + x, destY + y, src.Pixel((int)source.x + x, (int)source.y + y));
		}

		/// <summary>
		/// This stub decodes nothing and leaves the size and pixels untouched, returning true for
		/// any non-empty array. Unity decodes PNG or JPG data and resizes the texture to the image.
		/// </summary>
		public bool LoadImage(byte[] data) => data != null && data.Length > 0;
	}

	public class RenderTexture : Texture
	{
		public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
		public static RenderTexture active { get; set; }
		/// <summary>
		/// Each call here makes a new texture, and ReleaseTemporary does nothing. Unity reuses
		/// released temporaries from a pool.
		/// </summary>
		public static RenderTexture GetTemporary(int width, int height, int depthBuffer, RenderTextureFormat format, RenderTextureReadWrite readWrite) => new RenderTexture(width, height, depthBuffer);
		public static void ReleaseTemporary(RenderTexture temp) { }
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public float pixelsPerUnit { get; private set; } = 100f;
		public Bounds bounds => new Bounds(Vector3.zero, new Vector3(rect.width / pixelsPerUnit, rect.height / pixelsPerUnit, 0));
		public Sprite() { texture = new Texture2D(1, 1); rect = new Rect(0, 0, 1, 1); }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => Create(texture, rect, pivot, 100f);
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) => new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit, name = texture?.name ?? "" };
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name yields a new Shader here, while Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) => new Shader { name = name };
	}

	/// <summary>A material keeps the values set on it (nothing is drawn).</summary>
	public class Material : Object
	{
		readonly Dictionary<string, object> props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
		public Material() { }
		public Material(Material source) { shader = source.shader; foreach (var kv in source.props) props[kv.Key] = kv.Value; name = source.name; }
		public void SetFloat(string n, float v) => props[n] = v;
		public void SetColor(string n, Color v) => props[n] = v;
		public Color GetColor(string n) => props.TryGetValue(n, out var v) && v is Color c ? c : Color.white;
		public void SetTexture(string n, Texture v) => props[n] = v;
		public void SetTextureOffset(string n, Vector2 offset) => props[n + "_ST"] = offset;
	}

	/// <summary>A sound clip that keeps its samples (interleaved channels); nothing is played.</summary>
	public class AudioClip : Object
	{
		float[] data = new float[0];
		public int samples { get; private set; }
		public int channels { get; private set; } = 1;
		public int frequency { get; private set; } = 44100;
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
			new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[Math.Max(0, lengthSamples * channels)] };
		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool _3D, bool stream) => Create(name, lengthSamples, channels, frequency, stream);
		public bool GetData(float[] buffer, int offsetSamples)
		{
			int from = offsetSamples * channels;
			if (from > data.Length) return false;
			Array.Copy(data, from, buffer, 0, Math.Min(buffer.Length, data.Length - from));
			return true;
		}

		public bool SetData(float[] buffer, int offsetSamples)
		{
			int from = offsetSamples * channels;
			if (from > data.Length) return false;
			Array.Copy(buffer, 0, data, from, Math.Min(buffer.Length, data.Length - from));
			return true;
		}
	}

	public class TextAsset : Object { }

	public static class Graphics
	{
		public static void Blit(Texture source, RenderTexture dest)
		{
			if (source == null || dest == null || source.width == 0 || source.height == 0) return;
			for (int y = 0; y < dest.height; y++)
				for (int x = 0; x < dest.width; x++)
					dest.pixels[y * dest.width + x] = source.Pixel(x * source.width / dest.width, y * source.height / dest.height);
		}
	}
}
