using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class CombatJobTests
{
	/// <summary>From the prologue's map, the neighbouring tile holds its first fight: the turn order and deployment open.</summary>
	static string EnterTheProloguesFirstFight()
	{
		NewCompany.Start(0, 600);
		return TypedLines.Screen("click MapGrid/MapTileNormal(Clone)#4");
	}

	[Fact]
	public void TheProloguesFirstFightIsDeployedAndPlayedWithMovesSkillsAndTheEnemiesTurns()
	{
		string screen = EnterTheProloguesFirstFight();
		Assert.Contains("Canvas/TurnOrder/", screen);
		Assert.Matches("Canvas/DeploymentUi\\(Clone\\)/HintBar/UiHintObject\\(Clone\\)(#\\d)?: Start Combat", screen);
		// Deployment: a member is picked up from its cell and set down on a free deployment cell; F starts the fight.
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		BaseClass member = PartyManager.Instance.GetCurrentParty()[0];
		Cell free = combat.CellGrid.GetComponent<TioUnitDeploymentGenerator>().GetDeploymentHexList().First(c => !c.IsTaken);
		Assert.Contains("/" + TypedLines.Path(free) + ",", screen);
		Program.Do(TypedLines.At(member.StageObject.Cell), TextWriter.Null);
		Program.Do(TypedLines.At(free), TextWriter.Null);
		Assert.Equal(free, member.StageObject.Cell);
		Program.Do("key f", TextWriter.Null);
		Assert.IsType<CellGridStateUnitSelected>(combat.CellGrid.CellGridState);
		// The first unit walks to a free neighbouring cell, then guards with the skill bar's key 9: the next turn comes.
		BaseClass first = combat.GetCurrentCharactersTurn();
		Cell to = first.StageObject.Cell.GetNeighbours(combat.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do(TypedLines.At(to), TextWriter.Null);
		Assert.Equal(to, first.StageObject.Cell);
		Assert.Equal(to.transform.position.x, first.StageObject.transform.position.x);
		Program.Do("key 9", TextWriter.Null);
		Assert.NotEqual(first, combat.GetCurrentCharactersTurn());
		// The party fights (attacks on the nearest foe, steps towards it) and the enemies come and strike, until both
		// sides are hurt.
		float health = TypedLines.PartyHealth();
		for (int i = 0; i < 40 && (TypedLines.PartyHealth() == health || combat.GetEnemies().All(e => e.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) == 1)); i++)
		{
			BaseClass current = combat.GetCurrentCharactersTurn();
			if (current != null && current.IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected)
			{
				TypedLines.PlayATurn(current);
			}
			else
			{
				Program.Do("wait 100", TextWriter.Null);
			}
		}
		Assert.True(TypedLines.PartyHealth() < health);
		Assert.Contains(combat.GetEnemies(), e => e.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 1);
	}

	[Fact]
	public void InTheFightAMoveIsUndoneAUnitWaitsAndAnotherCannotFleeThePrologue()
	{
		EnterTheProloguesFirstFight();
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		// A step, then the skill bar's undo (backspace): the unit stands on its cell again, and its turn goes on.
		BaseClass first = combat.GetCurrentCharactersTurn();
		Cell from = first.StageObject.Cell;
		Cell to = from.GetNeighbours(combat.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do(TypedLines.At(to), TextWriter.Null);
		Assert.Equal(to, first.StageObject.Cell);
		Program.Do("key backspace", TextWriter.Null);
		Assert.Equal(from, first.StageObject.Cell);
		Assert.Equal(first, combat.GetCurrentCharactersTurn());
		// Wait (key 0) hands the turn on.
		Program.Do("key 0", TextWriter.Null);
		Assert.NotEqual(first, combat.GetCurrentCharactersTurn());
		// Flee (key 8): the prologue's fight cannot be run from, and a pop-up says so.
		string screen = TypedLines.Screen("key 8");
		Assert.Contains("Canvas/SimplePopup(Clone)/Panel/Header: Unable To Run", screen);
		Assert.True(combat.IsCombatActive);
	}

	/// <summary>The party guards (key 9) until the first foe stands on the grid: the foes come in from the first round's end.</summary>
	static void GuardUntilTheFirstFoeIsOnTheGrid() => GuardUntil(current => CombatEngineTIO.Instance.GetEnemies()[0].StageObject.Cell != null);

	/// <summary>The rewards screen's XP lines, one for each survivor.</summary>
	static int XpLines(string screen) => Regex.Matches(screen, "PostCombatScreen\\(Clone\\)/Layout2?/EndOfCombatPartyXPGet\\(Clone\\)#\\d/ExtraInfo: \\(\\d+\\) XP").Count;

	static bool Open(BaseClass unit, params ResistType[] conditions) => conditions.All(c => !unit.AreWeImmune(c));

	[Fact]
	public void TheConsolesFightCommandsActInARunningFight()
	{
		// The dungeon draws two mods at random (Burden refuses provisions, Lingering Effects lengthens conditions): the
		// console sets two that touch neither.
		CombatEngineTIO combat = FightTheProloguesFirstFight("setDungeonMods XP Bounty");
		IList<BaseClass> party = PartyManager.Instance.GetCurrentParty();
		string screen = TypedLines.Screen("setPartyHp 0 50");
		Assert.Matches("PlayerStats\\(Clone\\)#\\d/HpText: 50 / ", screen);
		// A potion through the skill bar's use-item key (7): the bag opens, the potion is picked and held over the hurt
		// member whose turn it is; it heals them and ends the turn.
		BaseClass current = combat.GetCurrentCharactersTurn();
		Program.Do("setPartyHp " + party.IndexOf(current) + " 10", TextWriter.Null);
		Program.Do("giveItem tio_smallHealthPotion", TextWriter.Null);
		Program.Do("key 7", TextWriter.Null);
		Program.Do("click Canvas/UseItemUi/ItemsScrollRect/Content/Item", TextWriter.Null);
		PlayerStatsUI portrait = combat.GetPlayerStatsUI(current);
		Program.Do("click Canvas/UseItemUi/Thumbnails/PlayerStats(Clone)" + TypedLines.Place(portrait), TextWriter.Null);
		Assert.True(current.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 10);
		Assert.NotEqual(current, combat.GetCurrentCharactersTurn());
		// Three rounds' immunity to the conditions, its icon on each member's portrait.
		screen = TypedLines.Screen("givePlayerConditionalImmunity");
		Assert.Equal(party.Count, Regex.Matches(screen, "PlayerStats\\(Clone\\)#\\d/mBuffsDebuffsContainer/Conditional Immunity/Rounds: 3").Count);
		Assert.All(party, p => Assert.True(p.AreWeImmune(ResistType.CHARM)));
		// The foe must stand on the grid: a freeze is set on its cell.
		GuardUntilTheFirstFoeIsOnTheGrid();
		BaseEnemy first = combat.GetEnemies()[0];
		Program.Do("stunEnemy", TextWriter.Null);
		Assert.True(first.HasDebuff(ResistType.STUN));
		// A freeze clears the other conditions.
		Program.Do("freezeEnemy", TextWriter.Null);
		Assert.True(first.HasDebuff(ResistType.FREEZE));
		Assert.False(first.HasDebuff(ResistType.STUN));
		Program.Do("giveEnemyTempImmunity STUN", TextWriter.Null);
		Assert.All(combat.GetEnemies(), e => Assert.True(e.AreWeImmune(ResistType.STUN)));
		Program.Do("giveShieldsToEnemies", TextWriter.Null);
		Assert.All(combat.GetEnemies(), e => Assert.Equal(500, e.GetDamageShieldAmount()));
		// New foes: one joins the reinforcements for the next round, a Warlord stands on the grid at once (on a random cell,
		// else beside it: so before a foe stands on the off-fight cell that has none beside it).
		int reinforcements = int.Parse(Regex.Match(TypedLines.Screen(), "Reinforcements: +(\\d+)").Groups[1].Value);
		Assert.Contains("Reinforcements:  " + (reinforcements + 1), TypedLines.Screen("addEnemy OutlawThug"));
		Assert.Matches("EnemyStats\\(Clone\\)#\\d/CharacterName: Warlord", TypedLines.Screen("addWarlord"));
		Assert.NotNull(combat.GetEnemies().Last().StageObject.Cell);
		// The first foe is set off the fight's cells.
		Program.Do("setEnemyBrokenState", TextWriter.Null);
		Assert.False(first.StageObject.Cell.ValidHexInCombat);
		// The party guards (kept up by setPartyHp, from before the Warlord's first blows) until, on a member's turn with every
		// foe on the grid, a member open to the conditions below (no Iron Will, no wounds, no Pugilist's Mind Over Matter yet
		// to shrug the first off; no immunity from the buff, a trait or gear) stands next to a foe open to them and not
		// frozen, and still does a moment later (a forced act is done): the commands take the first foe next to each member.
		BaseClass member = null;
		BaseClass foe = null;
		BaseClass seen = null;
		TypedLines.KeepThePartyUp();
		for (int i = 0; i < 40 && foe == null; i++)
		{
			Program.Do(seen == null && combat.GetCurrentCharactersTurn().IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected ? "key 9" : "wait 100", TextWriter.Null);
			for (int m = 0; m < party.Count; m++)
			{
				if (party[m].GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) < 0.6f)
				{
					Program.Do("setPartyHp " + m + " 100", TextWriter.Null);
				}
			}
			member = party.FirstOrDefault(p => p.StageObject.Cell != null && !p.HasTrait(CharacterTrait.IronWill) && !p.HasDebuff(ResistType.GRIEVOUSWOUNDS) && !(p is Pugilist { CanGetDebuffed: false }) && Open(p, ResistType.TAUNT, ResistType.CHARM, ResistType.FEAR, ResistType.RESTRAIN, ResistType.GRIEVOUSWOUNDS) && p.StageObject.Cell.GetNeighbourOpponents().Count > 0);
			BaseClass next = member?.StageObject.Cell.GetNeighbourOpponents()[0].CharacterClass;
			bool ready = next != null && combat.GetCurrentCharactersTurn().IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected && combat.GetEnemies().All(e => e.StageObject.Cell != null) && !next.HasDebuff(ResistType.FREEZE) && Open(next, ResistType.TAUNT, ResistType.CHARM);
			foe = ready && seen == next ? next : null;
			seen = ready ? next : null;
		}
		Program.Do("tauntPlayer", TextWriter.Null);
		Assert.True(member.HasDebuff(ResistType.TAUNT));
		Program.Do("charmPlayer", TextWriter.Null);
		Assert.True(member.HasDebuff(ResistType.CHARM));
		Program.Do("fearPlayer", TextWriter.Null);
		Assert.True(member.HasDebuff(ResistType.FEAR));
		Program.Do("tauntEnemy", TextWriter.Null);
		Assert.True(foe.HasDebuff(ResistType.TAUNT));
		Program.Do("charmEnemy", TextWriter.Null);
		Assert.True(foe.HasDebuff(ResistType.CHARM));
		Program.Do("addPartyDebuff " + party.IndexOf(member), TextWriter.Null);
		Assert.True(member.HasDebuff(ResistType.CHARM));
		// The living members' shields (shown after their health), immunities, conditions, bleed-out pips and morale.
		Assert.Matches("PlayerStats\\(Clone\\)#\\d/HpText: \\d+ / \\d+ / \\d+", TypedLines.Screen("giveDamageShield 20"));
		Assert.True(member.GetDamageShieldAmount() > 0);
		Program.Do("refreshShields", TextWriter.Null);
		Assert.All(party, p => Assert.Equal(p.GetDamageShieldMaxAmount(), p.GetDamageShieldAmount()));
		Program.Do("givePlayerTempImmunity STUN", TextWriter.Null);
		Assert.All(party, p => Assert.True(p.AreWeImmune(ResistType.STUN)));
		Program.Do("restrainUnits", TextWriter.Null);
		Assert.True(member.HasDebuff(ResistType.RESTRAIN));
		Program.Do("giveWounds", TextWriter.Null);
		Assert.True(member.HasDebuff(ResistType.GRIEVOUSWOUNDS));
		Program.Do("setBleedOutPips 3", TextWriter.Null);
		Assert.All(party, p => Assert.Equal(3, p.CurrentBleedOutPips));
		Program.Do("setMorale 80", TextWriter.Null);
		Assert.All(party, p => Assert.Equal(80, p.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue));
		// Without knockdowns a member at no health is no longer up; with them again, knocked down, they are.
		Program.Do("setPartyHp 1 0", TextWriter.Null);
		Program.Do("allowPlayerKnockdowns 0", TextWriter.Null);
		Assert.False(party[1].IsAlive);
		Program.Do("allowPlayerKnockdowns 1", TextWriter.Null);
		Assert.True(party[1].IsAlive);
		// Only the first member stays in the living party that the commands reach.
		Program.Do("SeparateUnits 0", TextWriter.Null);
		Assert.Single(PartyManager.Instance.GetCurrentAliveParty());
		// The unstable-environment mod, set in the dungeon, triples the falling rocks' chance per round.
		float rocks = TileEngineHelper.Instance.GetTilesetDetails(TileSetType.crypt).Hazards[0].ChancePerRound;
		Program.Do("setDungeonMods UnstableEnvironment Bounty", TextWriter.Null);
		Assert.Equal(rocks * 3, TileEngineHelper.Instance.GetTilesetDetails(TileSetType.crypt).Hazards[0].ChancePerRound);
	}

	[Fact]
	public void TheConsolesStartBattleOnTheWorldMapOpensTheDebugBattleAfterThePartyPickWonByPlayToTheRewardsAndBackToTheMap()
	{
		NewCompany.Start(2, 600);
		const string Prepare = "click Canvas/UiBottom/PrepareForDungeonScreen(Clone)/";
		foreach (string line in new[] { "click Canvas/ScriptedEventUi(Clone)/ListContentTransform/TextChoice0/mText", "startBattle Bandits", "key return", "key return", "key return", "key return",
			"key f", Prepare + "StartButton", "click Canvas/Popup(Clone)/Tsr/Content/PopupButton(Clone)#1", "wait 600" })
		{
			Program.Do(line, TextWriter.Null);
		}
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/ScriptedEventUi(Clone)/HeaderText: Debug Battle", screen);
		// The event's choice brings the foes of the console's encounter onto the party's tile: the deployment opens.
		screen = TypedLines.Screen("key 1");
		Assert.Matches("Canvas/DeploymentUi\\(Clone\\)/HintBar/UiHintObject\\(Clone\\)(#\\d)?: Start Combat", screen);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		Assert.Equal(4, PartyManager.Instance.GetCurrentParty().Count);
		Assert.NotEmpty(combat.GetEnemies());
		TypedLines.WinTheFight();
		// The rewards screen: each survivor's XP and the loot; F loots all, and (the party was sent only for this fight)
		// the area's summary opens, whose continue takes the company back to the world map.
		screen = TypedLines.Screen();
		Assert.Equal(PartyManager.Instance.GetCurrentParty().Count(p => p.IsAlive), XpLines(screen));
		Assert.Contains("PostCombatScreen(Clone)/ScrollRect/Content/InvItemGraphic(Clone)", screen);
		screen = TypedLines.Screen("key f");
		Assert.Contains("Canvas/ExpeditionSummary(Clone)/BannerText: Area Cleared", screen);
		Program.Do("click Canvas/ExpeditionSummary(Clone)/ContinueButton", TextWriter.Null);
		Program.Do("wait 600", TextWriter.Null);
		Assert.Equal("WorldMap", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
	}

	[Fact]
	public void InAFightTheScreenShowsTheTurnOrderThePartysHealthAndAFoesHealthAndImmunitiesWhenItsPanelIsPointedAt()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight("addEnemy Skeleton");
		GuardUntil(current => combat.GetEnemies().Any(e => e is SkeletonEnemy && e.StageObject.Cell != null));
		// The turn order bar's slots and each member's health in the party's panels.
		string screen = TypedLines.Screen();
		Assert.Contains("Canvas/TurnOrder/TurnOrderSlot(Clone)#2", screen);
		Assert.Equal(PartyManager.Instance.GetCurrentParty().Count, Regex.Matches(screen, "PlayerTeamStats/PlayerStats\\(Clone\\)#\\d/HpText: \\d+ / \\d+").Count);
		// The pointer over a foe's panel: the target panel shows its name and health.
		BaseEnemy foe = combat.GetEnemies().First(e => e is SkeletonEnemy);
		PlayerStatsUI panel = combat.GetPlayerStatsUI(foe);
		screen = TypedLines.Screen("click Canvas/CombatUIOther/EnemyTeamStats/EnemyStats(Clone)" + TypedLines.Place(panel));
		Assert.Matches("Canvas/TargetStats/CharacterName: [^\\n]*" + Regex.Escape(foe.CharacterInfo.FirstLastName.Trim()), screen);
		CharacterStatObject hp = foe.GetSubStat(CharacterEnums.CharacterSubStats.HP);
		Assert.Contains("Canvas/TargetStats/HealthText: " + Utility.RoundToInt(hp.BaseValue) + "/" + Utility.RoundToInt(hp.GetMaxHP()), screen);
		// Its details list its immunities' icons; the pointer on one names it.
		screen = TypedLines.Screen("click Canvas/CombatUIOther/EnemyTeamStats/EnemyStats(Clone)" + TypedLines.Place(panel) + "/HoverStatsUi/Immunities/BuffIcon(Clone)");
		Assert.Contains("Canvas/HoverText(Clone)/mText: " + Resist.GetNameFromEnum(foe.mImmunities[0]), screen);
	}

	/// <summary>A recruit's abilities are rolled as it is made: the member of that class gets the ability, unlocked and on
	/// its skill bar, as a roll would give it.</summary>
	static T Rolled<T>(string ability) where T : PlayerBaseClass
	{
		T member = PartyManager.Instance.GetCurrentParty().OfType<T>().First();
		PlayerSkill skill = member.GetPlayerSkills().First(s => s.IdName == ability);
		skill.IsUnlocked = true;
		member.SetAsActiveForCombatSkill(skill);
		return member;
	}

	/// <summary>The prologue's first fight, started by F after the lines typed at its deployment.</summary>
	static CombatEngineTIO FightTheProloguesFirstFight(params string[] lines)
	{
		EnterTheProloguesFirstFight();
		foreach (string line in lines)
		{
			Program.Do(line, TextWriter.Null);
		}
		Program.Do("key f", TextWriter.Null);
		return CombatEngineTIO.Instance;
	}

	/// <summary>The skill bar's key of a member's ability.</summary>
	static string Key(BaseClass member, string ability) => "key " + (((PlayerBaseClass)member).GetCombatActiveSkills(false).FindIndex(s => s.IdName == ability) + 1);

	/// <summary>Guards (key 9) on the party's turns and waits on the foes', the party kept up by setPartyHp before each line, until
	/// the condition holds (at most 150 lines).</summary>
	static void GuardKeepingThePartyUpUntil(System.Func<bool> done)
	{
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		for (int i = 0; i < 150 && !done(); i++)
		{
			TypedLines.KeepThePartyUp();
			Program.Do(combat.GetCurrentCharactersTurn().IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected ? "key 9" : "wait 100", TextWriter.Null);
		}
	}

	/// <summary>Guards (key 9) on the party's turns, waits on the foes', until the condition holds on a party member's turn.</summary>
	static void GuardUntil(System.Func<BaseClass, bool> condition)
	{
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		for (int i = 0; i < 60; i++)
		{
			BaseClass current = combat.GetCurrentCharactersTurn();
			bool partys = current.IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected;
			if (partys && condition(current))
			{
				return;
			}
			Program.Do(partys ? "key 9" : "wait 100", TextWriter.Null);
		}
		Assert.Fail("The condition never held on a party member's turn");
	}

	[Fact]
	public void AChannelledSkillEndsItsTurnAndHealsAsTheChannelEnds()
	{
		EnterTheProloguesFirstFight();
		Pugilist pugilist = Rolled<Pugilist>("HealingTrance");
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		// His turn after another's skill (the fight then holds back a character's other animations while its turn lasts).
		GuardUntil(current => current == pugilist && combat.AbilityIsAnimating);
		int member = PartyManager.Instance.GetCurrentParty().IndexOf(pugilist);
		Program.Do("setPartyHp " + member + " 50", TextWriter.Null);
		// Shields take the foes' blows from the cast on, while the channel lasts; as it ends, he heals.
		Program.Do("giveDamageShield 500", TextWriter.Null);
		Program.Do(Key(pugilist, "HealingTrance"), TextWriter.Null);
		Program.Do(TypedLines.At(pugilist.StageObject.Cell), TextWriter.Null);
		Assert.NotEqual(pugilist, combat.GetCurrentCharactersTurn());
		Assert.True(pugilist.IsChanneling());
		for (int i = 0; i < 30 && pugilist.IsChanneling(); i++)
		{
			Program.Do(combat.GetCurrentCharactersTurn().IsGoodGuy && combat.CellGrid.CellGridState is CellGridStateUnitSelected ? "key 9" : "wait 100", TextWriter.Null);
		}
		Assert.False(pugilist.IsChanneling());
		Assert.True(pugilist.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue > 50);
	}

	[Fact]
	public void ArcLightningAndBlindingStrikeHitThroughTheirEffectArt()
	{
		EnterTheProloguesFirstFight();
		List<(BaseClass member, string ability)> unused = new List<(BaseClass, string)> { (Rolled<Stormcaller>("ArcLightning"), "ArcLightning"), (Rolled<Guardian>("BlindingStrike"), "BlindingStrike") };
		Program.Do("key f", TextWriter.Null);
		CombatEngineTIO combat = CombatEngineTIO.Instance;
		// On its caster's turn, a skill is used on the nearest foe in its reach (a foe next to the caster leaves a spell
		// only that far; the Guardian steps towards the foes until one is in reach); the other members guard.
		for (int i = 0; i < 60 && unused.Count > 0; i++)
		{
			BaseClass current = combat.GetCurrentCharactersTurn();
			if (!current.IsGoodGuy || !(combat.CellGrid.CellGridState is CellGridStateUnitSelected))
			{
				Program.Do("wait 100", TextWriter.Null);
				continue;
			}
			TypedLines.KeepThePartyUp();
			(BaseClass member, string ability) use = unused.Find(u => u.member == current);
			BaseSkill skill = current.GetSkills().FirstOrDefault(s => s.IdName == use.ability);
			BaseClass foe = skill?.GetTargettableCells(current.StageObject.CharacterUnit).Select(c => c.Unit?.CharacterClass).Where(u => u != null && !u.IsGoodGuy).OrderBy(u => u.StageObject.Cell.GetDistance(current.StageObject.Cell)).FirstOrDefault();
			if (foe != null)
			{
				float health = foe.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue;
				Program.Do(Key(current, use.ability), TextWriter.Null);
				Program.Do(TypedLines.At(foe.StageObject.Cell), TextWriter.Null);
				// A blow may miss: the skill is used again on a later turn.
				if (foe.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue < health)
				{
					unused.Remove(use);
				}
			}
			else if (current is Guardian)
			{
				TypedLines.PlayATurn(current);
			}
			else
			{
				Program.Do("key 9", TextWriter.Null);
			}
		}
		Assert.Empty(unused);
	}

	[Fact]
	public void WalkingOntoAnAdjacentAllySwapsTheTwo()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight();
		IList<BaseClass> party = PartyManager.Instance.GetCurrentParty();
		GuardUntil(current => party.Any(p => p != current && p.StageObject.Cell != null && p.StageObject.Cell.GetDistance(current.StageObject.Cell) == 1));
		BaseClass mover = combat.GetCurrentCharactersTurn();
		BaseClass ally = party.First(p => p != mover && p.StageObject.Cell != null && p.StageObject.Cell.GetDistance(mover.StageObject.Cell) == 1);
		Cell from = mover.StageObject.Cell;
		Cell to = ally.StageObject.Cell;
		Program.Do(TypedLines.At(to), TextWriter.Null);
		Assert.Equal(to, mover.StageObject.Cell);
		Assert.Equal(from, ally.StageObject.Cell);
	}

	[Fact]
	public void TheTurnOrderShowsOneSlotAnEntryAfterEachTurnAndNoneAfterTheFight()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight();
		for (int turns = 0; turns < 8; turns++)
		{
			GuardUntil(current => true);
			Program.Do("wait 20", TextWriter.Null);
			Assert.Equal(combat.GetTurnOrder().Count, combat.TurnOrderUI.GetComponentsInChildren<TurnOrderSlotUI>().Length);
			Program.Do("key 9", TextWriter.Null);
		}
		TypedLines.WinTheFight();
		string screen = TypedLines.Screen("key f");
		Assert.DoesNotContain("Canvas/TurnOrder/", screen);
		Assert.DoesNotContain("Reinforcements", screen);
		Assert.DoesNotContain("ExtraCombatInfo", screen);
	}

	[Fact]
	public void ReadyForActionPutsTheSlowestMemberFirstInTheFirstRound()
	{
		NewCompany.Start(0, 600);
		IList<BaseClass> party = PartyManager.Instance.GetCurrentAliveParty();
		BaseClass slowest = party.OrderBy(p => p.GetCurrentSubStat(CharacterEnums.CharacterSubStats.SPD)).First();
		// The trait is given before the fight, whose turn order is drawn as it opens.
		Program.Do("addTrait ReadyForAction " + party.IndexOf(slowest), TextWriter.Null);
		Program.Do("click MapGrid/MapTileNormal(Clone)#4", TextWriter.Null);
		Program.Do("key f", TextWriter.Null);
		Assert.Equal(slowest, CombatEngineTIO.Instance.GetCurrentCharactersTurn());
	}

	[Fact]
	public void TheSkillBarsPromptGoesWithTheBar()
	{
		FightTheProloguesFirstFight();
		// Euric's Return to Cinder, picked on the bar, asks for a place; cancelled (backspace), its prompt goes and the bar
		// stays.
		GuardUntil(current => current is Pyrolancer);
		Assert.Contains("Canvas/CombatUI/Skillbar/InfoBar/InfoBarText: ", TypedLines.Screen(Key(CombatEngineTIO.Instance.GetCurrentCharactersTurn(), "ReturnToCinder")));
		string screen = TypedLines.Screen("key backspace");
		Assert.Contains("Canvas/CombatUI/Skillbar/Ability1", screen);
		Assert.DoesNotContain("InfoBarText", screen);
	}

	[Fact]
	public void AfterABackstabbersVanishHisNextTurnIsHisAndTheFightEnds()
	{
		// The fight's foes are drawn at random: a Backstabber joins them (a Thug, his kind, never vanishes).
		FightTheProloguesFirstFight("addEnemy OutlawBackstabber");
		// As each of a Backstabber's turns begins, the skill he used in his last.
		Dictionary<BaseClass, List<BaseSkill>> used = new Dictionary<BaseClass, List<BaseSkill>>();
		EventManager.StartCombatTurn begins = character =>
		{
			if (character is OutlawBackstabber)
			{
				used.TryAdd(character, new List<BaseSkill>());
				used[character].Add(character.SkillUsedLastRound);
			}
		};
		EventManager.Instance.OnStartCombatTurnEvent += begins;
		// The party guards (kept up by setPartyHp) until one of them has vanished (a roll on his turns with the party near)
		// and his next turn has passed.
		List<BaseSkill> his = null;
		GuardKeepingThePartyUpUntil(() => (his = used.Values.FirstOrDefault(skills => skills.FindIndex(s => s is AbilityBackstabberVanish) is int vanish && vanish >= 0 && vanish < skills.Count - 1)) != null);
		EventManager.Instance.OnStartCombatTurnEvent -= begins;
		// In the turn after his Vanish he used a skill of his own (his return had ended it at once).
		Assert.NotNull(his);
		Assert.False(his[his.FindIndex(s => s is AbilityBackstabberVanish) + 1] is AbilityBackstabberVanish);
		TypedLines.WinTheFight();
	}

	[Fact]
	public void TheDebugKeysAimedWithThePointerActOnTheCellClickedAndACtrlDragMovesAUnit()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight();
		// A foe out of the reach of the member whose turn it is: a click on its cell only moves the pointer there.
		BaseEnemy foe = null;
		GuardUntil(current => (foe = combat.GetEnemies().FirstOrDefault(e => e.StageObject.Cell != null && e.StageObject.Cell.GetDistance(current.StageObject.Cell) > current.GetSkills()[0].Range)) != null);
		Cell from = foe.StageObject.Cell;
		Program.Do(TypedLines.At(from), TextWriter.Null);
		Program.Do("key leftShift+x", TextWriter.Null);
		Assert.Equal(100, foe.GetSubStat(CharacterEnums.CharacterSubStats.SPIRIT).BaseValue);
		Program.Do("key leftShift+z", TextWriter.Null);
		Assert.Equal(1, foe.GetSubStat(CharacterEnums.CharacterSubStats.HP).BaseValue);
		bool right = foe.StageObject.IsFacingRight;
		Program.Do("key end", TextWriter.Null);
		Assert.NotEqual(right, foe.StageObject.IsFacingRight);
		Cell to = from.GetNeighbours(combat.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do("drag leftCtrl+" + TypedLines.Path(from) + " " + TypedLines.Path(to), TextWriter.Null);
		Assert.Equal(to, foe.StageObject.Cell);
		Program.Do("key z", TextWriter.Null);
		Assert.False(foe.IsAlive);
	}

	[Fact]
	public void AnOutlawChiefsDeathMakesTheOutlawsNextToHimWaver()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight("addEnemy OutlawChief", "addEnemy OutlawThug");
		GuardUntil(current => combat.GetEnemies().OfType<OutlawChief>().Any(e => e.StageObject.Cell != null) && combat.GetEnemies().OfType<OutlawThug>().Any(e => e.StageObject.Cell != null));
		OutlawChief chief = combat.GetEnemies().OfType<OutlawChief>().Single();
		OutlawThug thug = combat.GetEnemies().OfType<OutlawThug>().First(e => e.StageObject.Cell != null);
		// The chief is moved (a Ctrl drag) next to the Thug, where the pointer stays, and Z kills him.
		Cell beside = thug.StageObject.Cell.GetNeighbours(combat.CellGrid.Cells).Find(c => !c.IsTaken && c.ValidHexInCombat);
		Program.Do("drag leftCtrl+" + TypedLines.Path(chief.StageObject.Cell) + " " + TypedLines.Path(beside), TextWriter.Null);
		Program.Do("key z", TextWriter.Null);
		Assert.False(chief.IsAlive);
		Assert.True(thug.HasDebuff("debuffWaver"));
	}

	[Fact]
	public void AnAnguishedThatBlowsItselfUpLetsTheFightGoOn()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight();
		Program.Do("addEnemy Anguished", TextWriter.Null);
		GuardUntil(current => combat.GetEnemies().OfType<Anguished>().Any(e => e.StageObject.Cell != null));
		Anguished anguished = combat.GetEnemies().OfType<Anguished>().Single();
		// Under a quarter of its health it channels End the Suffering, then blows itself up: on the party's turns, Shift+Z
		// on its cell (clicked while out of the member's reach) sets its health to 1 until it channels (a foe may heal it).
		GuardUntil(current =>
		{
			TypedLines.KeepThePartyUp();
			Cell cell = anguished.StageObject.Cell;
			if (cell != null && !anguished.IsChanneling() && anguished.GetCurStatPercent(CharacterEnums.CharacterSubStats.HP) > 0.25f && cell.GetDistance(current.StageObject.Cell) > current.GetSkills()[0].Range)
			{
				Program.Do(TypedLines.At(cell), TextWriter.Null);
				Program.Do("key leftShift+z", TextWriter.Null);
			}
			return anguished.IsDead;
		});
		// It died by its blast (which turns its death animation off), and a party member's turn came after it.
		Assert.False(anguished.AllowDeathAnim);
	}

	[Fact]
	public void F1sDebugScreenSpawnsTheChosenFoeInTheFight()
	{
		FightTheProloguesFirstFight();
		int reinforcements = int.Parse(Regex.Match(TypedLines.Screen(), "Reinforcements: +(\\d+)").Groups[1].Value);
		Assert.Contains("Canvas/DebugTestScreen(Clone)/Header: Debug", TypedLines.Screen("key f1"));
		// The foe chosen in the list on the fight's left joins the reinforcements; the screen closes.
		Assert.Contains("EnemyDropDown: SkeletonArcher", TypedLines.Screen("click Canvas/DebugTestScreen(Clone)/EnemyDropDown", "click Canvas/DebugTestScreen(Clone)/EnemyDropDown/Dropdown List/Item 1"));
		Assert.Contains("Reinforcements:  " + (reinforcements + 1), TypedLines.Screen("click Canvas/DebugTestScreen(Clone)/SpawnLeftButton"));
		Assert.DoesNotContain("DebugTestScreen", TypedLines.Screen("click Canvas/DebugTestScreen(Clone)/CloseButton"));
		GuardUntil(current => CombatEngineTIO.Instance.GetEnemies().Any(e => e is SkeletonArcherEnemy && e.StageObject.Cell != null));
		Assert.Matches("EnemyStats\\(Clone\\)#\\d/CharacterName: SkeletonArcher", TypedLines.Screen());
	}

	[Fact]
	public void TheTemptressAndTheDreadknightLeaveTheirCorruptedHexesAndThePull()
	{
		CombatEngineTIO combat = FightTheProloguesFirstFight("addEnemy Dreadknight", "addEnemy Temptress");
		// The tiles laid on each foe's turn.
		HashSet<(System.Type, EffectedTileType)> laid = new HashSet<(System.Type, EffectedTileType)>();
		EventManager.EffectTileAdded added = tile => laid.Add((combat.GetCurrentCharactersTurn().GetType(), tile.TileType));
		EventManager.Instance.OnEffectTileAdded += added;
		(System.Type, EffectedTileType)[] expected = { (typeof(Dreadknight), EffectedTileType.CorruptedTile), (typeof(Dreadknight), EffectedTileType.PullOfTheVoid), (typeof(Temptress), EffectedTileType.CorruptedTile) };
		GuardKeepingThePartyUpUntil(() => laid.IsSupersetOf(expected));
		EventManager.Instance.OnEffectTileAdded -= added;
		Assert.Superset(new HashSet<(System.Type, EffectedTileType)>(expected), laid);
	}

	[Fact]
	public void EachShotOfAMarksmanASkeletonArcherAndAWarlordLandsOnceByItsArrow()
	{
		FightTheProloguesFirstFight("addEnemy OutlawMarksman", "addEnemy SkeletonArcher", "addEnemy Warlord");
		// Each arrow shot's hits since its shooter's turn began, and the shooters that have landed one.
		Dictionary<BaseSkill, int> hits = new Dictionary<BaseSkill, int>();
		HashSet<System.Type> shooters = new HashSet<System.Type>();
		int most = 0;
		EventManager.StartCombatTurn begins = character =>
		{
			foreach (BaseSkill skill in character.GetSkills())
			{
				hits.Remove(skill);
			}
		};
		EventManager.BaseClassTakeDamage hit = (target, attack, amount) =>
		{
			if (attack is AbilityArrowShot)
			{
				most = System.Math.Max(most, hits[attack] = hits.GetValueOrDefault(attack) + 1);
				shooters.Add(attack.Caster.GetType());
			}
		};
		EventManager.Instance.OnStartCombatTurnEvent += begins;
		EventManager.Instance.OnBaseClassTakeDamageEvent += hit;
		GuardKeepingThePartyUpUntil(() => shooters.Count == 3);
		Program.Do("wait 100", TextWriter.Null);
		EventManager.Instance.OnStartCombatTurnEvent -= begins;
		EventManager.Instance.OnBaseClassTakeDamageEvent -= hit;
		Assert.Equal(new[] { typeof(OutlawMarksman), typeof(SkeletonArcherEnemy), typeof(Warlord) }.ToHashSet(), shooters);
		Assert.Equal(1, most);
	}
}
