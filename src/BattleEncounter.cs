/*
 * Holds one combat encounter's loot and enemies. Enemy ids and their variants sit in two
 * index-aligned lists, so entry i of each describes one enemy. AddEnemyId, ShuffleEnemies and
 * RemoveEnemyId change both lists together. SaveData and LoadData stream the fields in one fixed
 * order that must stay matched.
 */
using System.Collections.Generic;

public class BattleEncounter
{
    public List<string> loot = new List<string>();

    /// <summary>
    /// enemyIds and variants are parallel: the variant for enemyIds[i] is variants[i].
    /// </summary>
    private List<EnemyIds> enemyIds = new List<EnemyIds>();
    private List<EnemyVariantType> variants = new List<EnemyVariantType>();

    public IReadOnlyList<EnemyIds> EnemyIds { get { return enemyIds.AsReadOnly(); } }
    public IReadOnlyList<EnemyVariantType> Varants { get { return variants.AsReadOnly(); } }

    public bool battleEnabled = true;

    public void AddEnemyId(EnemyIds id, EnemyVariantType variant)
    {
        enemyIds.Add(id);
        variants.Add(variant);
    }

    public void ShuffleEnemies()
    {
        // When the counts differ the pairing can't be kept, so only the ids are shuffled.
        if (variants.Count != enemyIds.Count)
        {
            Utility.Shuffle(enemyIds);
            return;
        }
        // A shuffled list of indices is applied to both lists so pairs stay together; e.g. ids
        // [A,B,C], variants [x,y,z] and order [2,0,1] give [C,A,B] and [z,x,y].
        List<int> order = new List<int>();
        for (int i = 0; i < enemyIds.Count; i++)
        {
            order.Add(i);
        }
        Utility.Shuffle(order);
        List<EnemyIds> oldIds = new List<EnemyIds>(enemyIds);
        List<EnemyVariantType> oldVariants = new List<EnemyVariantType>(variants);
        for (int i = 0; i < order.Count; i++)
        {
            enemyIds[i] = oldIds[order[i]];
            variants[i] = oldVariants[order[i]];
        }
    }

    public void RemoveEnemyId(EnemyIds id)
    {
        // Only the first matching id is removed, along with the variant at the same index if one
        // exists.
        int index = enemyIds.IndexOf(id);
        if (index < 0)
        {
            return;
        }
        enemyIds.RemoveAt(index);
        if (index < variants.Count)
        {
            variants.RemoveAt(index);
        }
    }

    public void SetEnemies(CombatGroupEnemyData _groupData, List<EnemyVariantType> _variants)
    {
        // These assign the caller's list references, so later changes through this encounter also
        // show in _groupData and _variants.
        this.loot = _groupData.loot;
        this.enemyIds = _groupData.enemies;
        this.variants = _variants;
    }

    public void SaveData(ES2Writer writer)
    {
        writer.Write(loot);
        writer.Write(enemyIds);
        writer.Write(variants);

        writer.Write(battleEnabled);

        // A zero Vector2 keeps the record layout that LoadData reads and discards for saves from
        // DungeonUpdate700BuildNumber on.
        writer.Write(new UnityEngine.Vector2(0, 0));

    }

    public void LoadData(ES2Reader reader)
    {
        // Saves older than Update10012BuildNumber have no loot list, so reading one here would
        // consume the enemy data instead.
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.Update10012BuildNumber)
        {
            loot = reader.ReadList<string>();
        }
        else
        {
            loot = new List<string>();
        }
        enemyIds = reader.ReadList<EnemyIds>();
        variants = reader.ReadList<EnemyVariantType>();

        battleEnabled = reader.Read<bool>();
        if (SaveLoadManager.Instance.CurSaveFileHeader.VersionNum >= Boot.DungeonUpdate700BuildNumber)
        {
            reader.Read<UnityEngine.Vector2>();
        }
    }
}
