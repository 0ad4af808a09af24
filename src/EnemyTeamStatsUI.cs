/*
 * Reuses the team stats panel for enemies, with a 78-unit stat box and the enemy prefab and canvas
 * parent set after the base Awake.
 */
using UnityEngine;

public class EnemyTeamStatsUI : PlayerTeamStatsUI
{
    public override float PLAYER_STAT_BOX_SIZE
    {
        get
        {
            return 78f;
        }
    }

    public override void Awake()
    {
        base.Awake();
        mParentTransformLocation = "Canvas/CombatUIOther/EnemyTeamStats";
        mPrefabName = "Prefabs/UI/Combat/EnemyStats.prefab";
    }
}
