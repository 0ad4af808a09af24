// Stand-in for the game engine's 2D lights (UnityEngine.Experimental.Rendering.Universal): a light that keeps its
// settings; nothing is lit.
namespace UnityEngine.Experimental.Rendering.Universal
{
	public sealed class Light2D : Behaviour
	{
		public float intensity { get; set; } = 1f;
	}
}
