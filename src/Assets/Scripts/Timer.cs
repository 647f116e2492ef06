using UnityEngine;

//this script stores value of time of last exit from the game
public static class Timer
{
	//number of seconds since last exit from the app or null if not      
	public static float? SecondsFromLastExit
	{
		get
		{
			int raw = PlayerPrefs.GetInt("LastExitTime", 0);
			if (raw == 0)
				return null;
			int difference = EnterTime - LastExit;
			return difference;
		}
	}

	public static int LastExit
	{ 
		get { return PlayerPrefs.GetInt("LastExitTime", 0); }
		
		set
		{
			PlayerPrefs.SetInt("LastExitTime", value);
			PlayerPrefs.Save();
		}
	}
	
	public static int EnterTime
	{ 
		get
		{
			return PlayerPrefs.GetInt("EnterTime", 0);
		}
		set
		{
			PlayerPrefs.SetInt("EnterTime", value);
			PlayerPrefs.Save();
		}
	}
}
