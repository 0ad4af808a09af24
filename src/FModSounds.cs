using System;
using UnityEngine;

public class FModSounds : MonoBehaviour
{
	private static FModSounds _instance;

	public static FModSounds Instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = FindObjectOfType<FModSounds>();
				if (_instance == null)
				{
					GameObject go = new GameObject("FModSounds");
					DontDestroyOnLoad(go);
					_instance = go.AddComponent<FModSounds>();
				}
			}
			return _instance;
		}
	}

	/// <summary>
	/// The music playing now; FModEvents.Count when none is.
	/// </summary>
	public FModEvents CurrentMusic { get; private set; } = FModEvents.Count;

	/// <summary>
	/// The music that played before the current one, so a fight's music can hand back to it.
	/// </summary>
	public FModEvents PrevMusicEvent = FModEvents.Count;

	public void PlayOneShot(FModEvents sound, Vector3? position = null, GameObject attachTo = null)
	{
	}

	public void PlayMusic(FModEvents music)
	{
		if (music == CurrentMusic || music == FModEvents.Count)
		{
			return;
		}
		if (CurrentMusic != FModEvents.Count)
		{
			PrevMusicEvent = CurrentMusic;
		}
		CurrentMusic = music;
	}

	public void StopMusic()
	{
		if (CurrentMusic != FModEvents.Count)
		{
			PrevMusicEvent = CurrentMusic;
		}
		CurrentMusic = FModEvents.Count;
	}

	public void PlayAmbience(FModEvents ambience)
	{
	}

	public void StopAmbience()
	{
	}

	/// <summary>
	/// Stops the looping sound a scene left playing (weather and the like play as ambience).
	/// </summary>
	public void StopSound()
	{
		StopAmbience();
	}

	public void SetMusicVolume(float volume)
	{
	}

	public void SetSoundEffectVolume(float volume)
	{
	}

	public void SetPitch(float pitch)
	{
	}

	private string GetCurrentRegion(out string cityId)
	{
		cityId = "";
		if (GuildManager.Instance == null)
		{
			return "";
		}
		CityDetails city = GuildManager.Instance.GetCurrentCity();
		if (city == null)
		{
			return "";
		}
		cityId = city.UniqueId ?? "";
		return city.kingdom != null ? city.kingdom.IdName : "";
	}

	private static bool TryGetEvent(string name, out FModEvents e)
	{
		return Enum.TryParse(name, out e) && e != FModEvents.Count;
	}

	/// <summary>
	/// Town music is the theme of the current city ("Midland" + "Andilon"), when it has one; the
	/// region music is one of the region's tracks, picked at random. With no known region the
	/// campaign music plays.
	/// </summary>
	public void PlayRegionalSpecificMusic(bool town = false)
	{
		string cityId;
		string region = GetCurrentRegion(out cityId);
		FModEvents music;
		if (town && cityId.Length > 0 && TryGetEvent(region + char.ToUpperInvariant(cityId[0]) + cityId.Substring(1), out music))
		{
			PlayMusic(music);
			return;
		}
		if (TryGetEvent(region + "Region" + UnityEngine.Random.Range(1, 3), out music) || TryGetEvent(region + "Region1", out music))
		{
			PlayMusic(music);
			return;
		}
		PlayMusic(FModEvents.CampaignMusic);
	}

	public FModEvents GetRegionalSpecificBattleMusic()
	{
		string cityId;
		string region = GetCurrentRegion(out cityId);
		FModEvents music;
		if (TryGetEvent(region + "Battle" + UnityEngine.Random.Range(1, 3), out music) || TryGetEvent(region + "Battle1", out music))
		{
			return music;
		}
		return FModEvents.DungeonBattle;
	}

	public void PlayRegionalSpecificBattleMusic()
	{
		PlayMusic(GetRegionalSpecificBattleMusic());
	}

	public CharacterVoicePack GetVoicePack(VoicePackName name)
	{
		CharacterVoicePack pack = new CharacterVoicePack();
		switch (name)
		{
			case VoicePackName.FEMALE0:
				pack.OnTakeDamage = FModEvents.FemaleTakeDamage0;
				pack.OnDealDamage0 = FModEvents.FemaleAttack0;
				pack.OnDealDamage1 = FModEvents.FemaleAttack1;
				break;
			case VoicePackName.MALE0:
				pack.OnTakeDamage = FModEvents.MaleVoice0TakeDamage;
				pack.OnDealDamage0 = FModEvents.Male0DealDamage0;
				pack.OnDealDamage1 = FModEvents.Male0DealDamage1;
				break;
			case VoicePackName.MALE1:
				pack.OnTakeDamage = FModEvents.MaleVoice1TakeDamage;
				pack.OnDealDamage0 = FModEvents.Male0DealDamage0;
				pack.OnDealDamage1 = FModEvents.Male0DealDamage1;
				break;
			case VoicePackName.DEMON0:
				break;
		}
		return pack;
	}
}
