/// <summary>
/// Legendary item effects, with None as the zero default.
/// </summary>
public enum LegendaryEffect { None, BreakAndHealOnDeath, Lumella, ChameleonCloak, Stillness, HyldrsPendant, KnifesEdge, PhantomShroud,
	HardlandsSpyglass, DarkFragment, CoatOfMirrors, TrueArcShield
}
