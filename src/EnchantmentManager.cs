/*
 * A lazily created single registry that maps effect ids to GearEnchantmentEffect definitions,
 * filled by AddEffect and queried by id.
 */
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class EnchantmentManager
{
	public static EnchantmentManager Instance
	{
		get
		{
			if (EnchantmentManager._instance == null)
			{
				EnchantmentManager._instance = new EnchantmentManager();
			}
			return EnchantmentManager._instance;
		}
	}

	public void AddEffect(GearEnchantmentEffect effect)
	{
		// Assigning through the indexer replaces any earlier effect with the same UniqueId instead
		// of throwing.
		this.EnchantmentEffects[effect.UniqueId] = effect;
	}

	public GearEnchantmentEffect GetEnchantmentEffect(string id)
	{
		GearEnchantmentEffect result;
		// An unknown id gives null, which every caller has to check.
		if (this.EnchantmentEffects.TryGetValue(id, out result))
		{
			return result;
		}
		return null;
	}

	private static EnchantmentManager _instance;

	private Dictionary<string, GearEnchantmentEffect> EnchantmentEffects = new Dictionary<string, GearEnchantmentEffect>();
}
