/// <summary>
/// Twenty-three tile effects take 0 to 22, so a default zero value is IceTerrain; None is last at
/// 23.
/// </summary>
public enum EffectedTileType
{
	IceTerrain,
	BattleChord,
	CorruptedTile,
	PlankTrap,
	CullingBlade,
	Deadzone,
	DeathOnTile,
	ExitCell,
	Fire,
	Grass,
	Hazard,
	IceWall,
	Miasma,
	Mud,
	Puddle,
	PullOfTheVoid,
	SnowPit,
	SpectralBlade,
	StunGrenade,
	TarPit,
	TrapTile,
	VoidBreach,
	Water,
	None
}
