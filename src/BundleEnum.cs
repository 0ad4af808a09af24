/// <summary>
/// Asset bundles by position: each value is the index of its name in Loader's BundleNames list
/// ("main", "controllericons", "global", "art", "uiart", "art2", "anims", "characterclasses",
/// "enemyclasses", "dungeons", "art3", "art4", "art5", "audio", "prefabs", "shaders", "oldart",
/// "videos"), so the two lists must keep the same order.
/// </summary>
public enum BundleEnum
{
	Main,
	ControllerIcons,
	Global,
	Art,
	UiArt,
	Art2,
	Anims,
	CharacterClasses,
	Enemies,
	Dungeons,
	Art3,
	Art4,
	Art5,
	Audio,
	Prefabs,
	Shaders,
	OldArt,
	Videos
}
