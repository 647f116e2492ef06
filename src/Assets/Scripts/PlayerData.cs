/*
 * Wraps PlayerPrefs as static typed values for player progress, forge items and scrolls. Every
 * setter writes its key and then calls PlayerPrefs.Save(), so each change is flushed at once
 * rather than at application quit. Getters fall back to a default when the key is absent.
 */
using UnityEngine;

public static class PlayerData
{
	public static int CurrentLocation
	{ 
		get{
			return PlayerPrefs.GetInt("CurrentLocation", 0);}
		set{
			PlayerPrefs.SetInt("CurrentLocation", value);
			PlayerPrefs.Save();}
	}
	public static int Population
	{ 
		get{
			return PlayerPrefs.GetInt("Population", 0);}
		set{
			PlayerPrefs.SetInt("Population", value);
			PlayerPrefs.Save();}
	}
	public static int RewardGold
	{ 
		get{
			return PlayerPrefs.GetInt("RewardGold", 0);}
		set{
			PlayerPrefs.SetInt("RewardGold", value);
			PlayerPrefs.Save();}
	}
	public static int RewardWood
	{ 
		get{
			return PlayerPrefs.GetInt("RewardWood", 0);}
		set{
			PlayerPrefs.SetInt("RewardWood", value);
			PlayerPrefs.Save();
		}
	}
	public static int Crystals
	{ 
		get{
			// New players start with 30 crystals, because this default is used until the key is
			// first written.
			return PlayerPrefs.GetInt("Crystals", 30);}
		set{
			PlayerPrefs.SetInt("Crystals", value);
			PlayerPrefs.Save();}
	}

	public static int GetArmorCount(ForgeItems type)
	{
		// The key is the enum member's name, so a ForgeItems member and a ScrollType member with
		// the same name would share one stored count.
		return PlayerPrefs.GetInt(type.ToString(), 0);
	}
	
	public static void SetArmorCount(ForgeItems type, int count)
	{
		PlayerPrefs.SetInt(type.ToString(), count);
		PlayerPrefs.Save();
	}

	public static int GetScrollCount(ScrollType type)
	{
		return PlayerPrefs.GetInt(type.ToString(), 0);
	}
	
	public static void SetScrollCount(ScrollType type, int count)
	{
		PlayerPrefs.SetInt(type.ToString(), count);
		PlayerPrefs.Save();
	}
    
	public static float GetScrollCooldown(ScrollType type)
	{
		// Appending "Cooldown" to the enum name keeps the cooldown key apart from the count key
		// stored for the same scroll.
		return PlayerPrefs.GetFloat(type+"Cooldown", 0);
	}
	
	public static void SetScrollCooldown(ScrollType type, float cooldown)
	{
		PlayerPrefs.SetFloat(type+"Cooldown", cooldown);
		PlayerPrefs.Save();
	}

	public static bool QuestShowed
	{
		get{
			// PlayerPrefs has no bool type, so the flag is stored as 1 or 0, and any stored value
			// other than 1 reads as false.
			return PlayerPrefs.GetInt("QuestShowed", 0) == 1;}
		set{
			PlayerPrefs.SetInt("QuestShowed", value ? 1 : 0);
			PlayerPrefs.Save();
		}
	}
}
