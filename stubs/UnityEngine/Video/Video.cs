// Stand-in for the game engine (UnityEngine.Video): a video player that keeps its clip; no video is shown.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
		public double length => 0;
	}

	public sealed class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
		public bool isLooping { get; set; }
		public bool playOnAwake { get; set; } = true;
		public bool isPlaying { get; private set; }
		public void Play() => isPlaying = true;
		public void Stop() => isPlaying = false;
		public void Pause() => isPlaying = false;
	}
}
