/*
 * Describes one option for the enemy AI: a desire type, the skill it would use, a preference
 * score, and targeting limits such as wanted enemy directions, a required debuff and a preferred
 * row count.
 */
using System;
using System.Collections.Generic;

public class AiCombatDesire
{
  public AiCombatDesireType Type = AiCombatDesireType.None;

  public List<HexDirection> DesiredEnemyDirection = new List<HexDirection>();

  public ResistType RequireDebuffOnTarget = ResistType.NONE;

  public bool RequireHorizTarget;

  public bool CanStillAttackWithoutTarget;

  public BaseSkill Skill;

  public int NumPreferredInRow = 1;

  public float PreferenceScore = 1f;

  public AiCombatDesire(AiCombatDesireType t, BaseSkill skill, float score = 1f)
  {
    this.Type = t;
    this.Skill = skill;
    this.PreferenceScore = score;
  }
}
