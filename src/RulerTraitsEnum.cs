/// <summary>
/// The section comments only group members for reading. Values continue across sections, so Content
/// is 11 and Thrifty 12. Treacherous is zero and the default.
/// </summary>
[System.Serializable]
public enum RulerTraitsEnum {
	//personality
	Treacherous, //+deception, -trust, 
	Honorable, //-deception, +trust
	SelfPreserving, //+scheming
	Militant, //+diplomacy
	Pacifist, //+diplomacy
	Submissive, //-government, -diplomacy
	OpenMinded, //+diplomacy, +government
	Stubborn, //+government
	Cautious, //+government, -diplomacy
	Rash, //+diplomacy, -government
	Ambitious, //+scheming
	Content, //-scheming

	//personal
	Thrifty,
	Extravagant,
	Greedy,
	Diligent,
	Negligent,
	BattlefieldLeader, //max damage +10%, +scheming
	Prodigy, //-chance to injure self, +scheming
	Strategist, //skirmish cooldown -0.1, +scheming
	TacticallyInept, //skirmish cooldown +0.1

	//skill
	Skeptic, //-faith, -farming, -mining, -logging, -armoring, -smithing, -weaving
	Optimist, //-faith, -farming, -mining, -armoring, -logging, +smithing, +weaving
	Harsh, //-scheming, -faith, +training, -trade
	Merciful, //+scheming, +faith, -training, +trade
	Charismatic, //+diplomacy, +governance, -faith, -training, +trade, -scheming
	Repulsive, //-diplomacy, -scheming, -governance, +farming, +mining, +logging

	//social
	Proud,
	Modest,
	Tyrant,

	//health
	Insane, //-lifespan  -25%, +fertility, -governance, -diplomacy, -faith, -training, -trade, +farming, +mining, +logging, +armoring, +weaving
	Sickly, //-injury and sickness to negate, shorter lifespan, feebleminded
	Wounded, //permanent injury, counter, ferocity, less hp
	Fit, //long lifespan, resistant
	Fertile, //can get pregnant more
	Infertile, //can get pregnant less often, longer between pregnancies

	//other
	Bastard, //-opinion when I have a hereditary title / claim
	Revered, //+opinion from civilians and unaffiliated holders, +faith when crowning
	Martyr, //has to die

	/// <summary>
	/// TOTAL is the number of traits above it, 39, with Martyr at 38; keep it last.
	/// </summary>
	TOTAL
}
