/*
 * Holds the enchantment carried by an item as a list of effect ids, each resolved through
 * EnchantmentManager every time it is used. It applies them at combat hooks: scaling or zeroing
 * incoming damage, reflecting damage while guarding, and granting an overshield at combat start.
 * Ids with no registered effect are skipped by every loop. The scroll item is looked up lazily
 * from EnchantmentScrollId and cached, and SaveData and LoadData keep the same field order.
 */
using System.Collections;
using System.Collections.Generic;
using I2.Loc;
using UnityEngine;

public class EnchantmentItemEffectsData
{
	public EnchantmentEquipmentItem ItemData
	{
		get
		{
			// Resolved once on first access and then cached; the cache is not saved, so after
			// LoadData it is rebuilt from EnchantmentScrollId on the next read.
			if (this._doNotUseAsItemExceptForGetter == null)
			{
				this._doNotUseAsItemExceptForGetter = (DynamicDataManager.Instance.LootManager.GetCopyOfItem(this.EnchantmentScrollId) as EnchantmentEquipmentItem);
			}
			return this._doNotUseAsItemExceptForGetter;
		}
	}

	public bool HasEffect(EnchantmentEffect e)
	{
		for (int i = 0; i < this.Effects.Count; i++)
		{
			GearEnchantmentEffect enchantmentEffect = EnchantmentManager.Instance.GetEnchantmentEffect(this.Effects[i]);
			if (enchantmentEffect != null && enchantmentEffect.EffectType == e)
			{
				return true;
			}
		}
		return false;
	}

	public GearEnchantmentEffect GetEffect(EnchantmentEffect e)
	{
		for (int i = 0; i < this.Effects.Count; i++)
		{
			GearEnchantmentEffect enchantmentEffect = EnchantmentManager.Instance.GetEnchantmentEffect(this.Effects[i]);
			if (enchantmentEffect != null && enchantmentEffect.EffectType == e)
			{
				return enchantmentEffect;
			}
		}
		return null;
	}

	public float ProcessTakingDamageGearCheck(BaseClass user, BaseClass.TakeDamageObject dmgObject, float value)
	{
		for (int i = 0; i < this.Effects.Count; i++)
		{
			GearEnchantmentEffect enchantmentEffect = EnchantmentManager.Instance.GetEnchantmentEffect(this.Effects[i]);
			if (enchantmentEffect != null)
			{
				EnchantmentEffect effectType = enchantmentEffect.EffectType;
				// Effects apply in list order and compound: with value 10, a matching resist with
				// ValueA 0.5 gives 5 and a second gives 2.5, while a matching immunity leaves 0,
				// which later multiplications keep at zero.
				if (effectType != EnchantmentEffect.DamageTypeResist)
				{
					if (effectType == EnchantmentEffect.DamageTypeImmunity)
					{
						if (dmgObject.damageType == enchantmentEffect.RelatedDamageType)
						{
							value = 0f;
						}
					}
				}
				else if (dmgObject.damageType == enchantmentEffect.RelatedDamageType)
				{
					value *= enchantmentEffect.ValueA;
				}
			}
		}
		return value;
	}

	/// <summary>
	/// Sums ValueA over every registered effect regardless of its type; an empty list, or one with
	/// no registered ids, gives 0.
	/// </summary>
	public float AddUpValueA()
	{
		float result = 0f;
		for (int i = 0; i < this.Effects.Count; i++)
		{
			GearEnchantmentEffect enchantmentEffect = EnchantmentManager.Instance.GetEnchantmentEffect(this.Effects[i]);
			if (enchantmentEffect != null)
			{
				result += enchantmentEffect.ValueA;
			}
		}
		return result;
	}

	public void InformOfFinalDamageTaken(BaseClass user, BaseClass.TakeDamageObject dmgObject, float value)
	{
		if (dmgObject == null)
		{
			return;
		}
		for (int i = 0; i < this.Effects.Count; i++)
		{
			// Null ids are skipped before the lookup because Dictionary.TryGetValue throws on a
			// null key.
			if (this.Effects[i] != null)
			{
				GearEnchantmentEffect enchantmentEffect = EnchantmentManager.Instance.GetEnchantmentEffect(this.Effects[i]);
				if (enchantmentEffect != null)
				{
					EnchantmentEffect effectType = enchantmentEffect.EffectType;
					if (effectType == EnchantmentEffect.MeleeGuardReflect)
					{
						if (user != null && user.HasBuff("guardingBuff") && dmgObject.attacker != null)
						{
							// The reflected amount is the final damage times ValueA, so 20 taken
							// with ValueA 0.3 sends 6 back after half a second. The coroutine runs
							// on SystemsManager because this plain class cannot start one itself.
							SystemsManager.Instance.StartChildCoroutine(this._DelayDamage(0.5f, dmgObject.attacker, value * enchantmentEffect.ValueA, user));
						}
					}
				}
			}
		}
	}

	private IEnumerator _DelayDamage(float delay, BaseClass bc, float amount, BaseClass attacker)
	{
		yield return new WaitForSeconds(delay);
		// Here bc is the one being hit and attacker is the guarding user, so the reflected damage
		// is credited to the wearer.
		bc.TakeDamage(null, null, ResistType.NONE, amount, attacker, false, false, true, false, false, true, false);
		yield break;
	}

	public void OnCombatStart(BaseClass user)
	{
		for (int i = 0; i < this.Effects.Count; i++)
		{
			GearEnchantmentEffect enchantmentEffect = EnchantmentManager.Instance.GetEnchantmentEffect(this.Effects[i]);
			if (enchantmentEffect != null && enchantmentEffect.EffectType == EnchantmentEffect.DamageShieldCombatStart)
			{
				// Each matching effect applies its own overshield, so two such effects apply two.
				user.ApplyOvershield(5, enchantmentEffect.ValueA, user, true);
			}
		}
	}

	public void SaveData(ES2Writer writer)
	{
		writer.Write<int>(this.SlotsUsed);
		writer.Write<ItemType>(this.RequiredEquipmentType);
		writer.Write<string>(this.Effects);
		writer.Write<string>(this.EnchantmentScrollId);
	}

	public void LoadData(ES2Reader reader)
	{
		this.SlotsUsed = reader.Read<int>();
		this.RequiredEquipmentType = reader.Read<ItemType>();
		this.Effects = reader.ReadList<string>();
		this.EnchantmentScrollId = reader.Read<string>();
	}

	public int SlotsUsed = 1;

	public ItemType RequiredEquipmentType;

	public List<string> Effects = new List<string>();

	public string EnchantmentScrollId;

	private EnchantmentEquipmentItem _doNotUseAsItemExceptForGetter;
}
