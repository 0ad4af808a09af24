// Stand-in for the game engine (UnityEngine.Video): a video player that keeps its clip; no video is shown.
namespace UnityEngine.Video
{
	public class VideoClip : Object
	{
	}

	public sealed class VideoPlayer : Behaviour
	{
		public VideoClip clip { get; set; }
	}
}
