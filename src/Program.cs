// The start: the engine has no Main; this plays the engine's part of starting the first scene.
public static class Program
{
	public static int Main(string[] args)
	{
		return 0;
	}
}
