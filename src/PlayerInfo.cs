/*
 * Keeps the player's id and launch history in PlayerPrefs and builds a form of player and device
 * details. GetPlayerInfo creates the single instance lazily. Its constructor reads saved values,
 * using the current time and version as defaults, moves the previously saved current launch into
 * the last slot, stamps this launch as current and saves. That way each process records one
 * launch.
 */
using System;
using UnityEngine;

public class PlayerInfo
{
	static PlayerInfo instance;

	//playerpref keys
	const string pref_firstLaunchTime = "firstLaunchTime";
	const string pref_lastLaunchTime = "lastLaunchTime";
	const string pref_currentLaunchTime = "currentLaunchTime";

	const string pref_firstLaunchVersion = "firstLaunchVersion";
	const string pref_lastLaunchVersion = "lastLaunchVersion";
	const string pref_currentLaunchVersion = "currentLaunchVersion";

	const string pref_userID = "userID";


	public readonly string bundleIdentifier;

	//player info
	public readonly string userID;

	public readonly DateTime firstLaunchTime;
	public readonly DateTime lastLaunchTime;
	public readonly DateTime currentLaunchTime;

	public readonly string firstLaunchVersion;
	public readonly string lastLaunchVersion;
	public readonly string currentLaunchVersion;


	private PlayerInfo()
	{
		bundleIdentifier = Application.identifier;

		//get saved userID or generate a new one
		userID = PlayerPrefs.GetString(pref_userID, Guid.NewGuid().ToString());

		//get saved values or use the current time and version
		firstLaunchTime = DateTime.Parse(PlayerPrefs.GetString(pref_firstLaunchTime, DateTime.Now.ToString()));
		// Times are written with DateTime.ToString and read back with DateTime.Parse, both using
		// the current culture, so reading them back relies on the same culture format.
		lastLaunchTime = DateTime.Parse(PlayerPrefs.GetString(pref_lastLaunchTime, DateTime.Now.ToString()));
		currentLaunchTime = DateTime.Parse(PlayerPrefs.GetString(pref_currentLaunchTime, DateTime.Now.ToString()));

		firstLaunchVersion = PlayerPrefs.GetString(pref_firstLaunchVersion, Application.version);
		lastLaunchVersion = PlayerPrefs.GetString(pref_lastLaunchVersion, Application.version);
		currentLaunchVersion = PlayerPrefs.GetString(pref_currentLaunchVersion, Application.version);


		//set the values back to playerpref(in case of first load)
		PlayerPrefs.SetString(pref_userID, userID);

		PlayerPrefs.SetString(pref_firstLaunchTime, firstLaunchTime.ToString());
		PlayerPrefs.SetString(pref_firstLaunchVersion, firstLaunchVersion);

		// The stored and reported last launch becomes the value saved as current by the previous
		// run. On a first run every slot defaults to now.
		PlayerPrefs.SetString(pref_lastLaunchTime, currentLaunchTime.ToString());
		PlayerPrefs.SetString(pref_lastLaunchVersion, currentLaunchVersion);
		lastLaunchTime = currentLaunchTime;
		lastLaunchVersion = currentLaunchVersion;

		// Readonly fields may be reassigned inside the constructor, so the current fields end as
		// this launch's time and version.
		currentLaunchTime = DateTime.Now;
		currentLaunchVersion = Application.version;
		PlayerPrefs.SetString(pref_currentLaunchTime, currentLaunchTime.ToString());
		PlayerPrefs.SetString(pref_currentLaunchVersion, currentLaunchVersion);

		PlayerPrefs.Save();
	}

	/// <summary>
	/// Gets the player data.
	/// </summary>
	/// <returns>The player data.</returns>
	internal WWWForm GetPlayerData()
	{
		// The user id is sent under the same key as its preference, the screen size as integers,
		// and os is always "android".
		WWWForm data = new WWWForm();

		data.AddField(pref_userID, userID);
		data.AddField("bundleIdentifier", bundleIdentifier);
		data.AddField("appVersion", currentLaunchVersion);

		data.AddField("localization", Application.systemLanguage.ToString());

		//Device specification
		data.AddField("deviceModel", SystemInfo.deviceModel);
		data.AddField("deviceUniqueIdentifier", SystemInfo.deviceUniqueIdentifier);
		data.AddField("operatingSystem", SystemInfo.operatingSystem);

		data.AddField("orientation", Screen.orientation.ToString());
		data.AddField("screenWidthInPixels", Screen.width);
		data.AddField("screenHeightInPixels", Screen.height);

		data.AddField("os", "android");
		return data;
	}
	public static PlayerInfo GetPlayerInfo()
	{
		// Built only on the first call, so the launch bookkeeping in the constructor runs once per
		// process.
		if (instance == null)
		{
			instance = new PlayerInfo();
		}

		return instance;
	}
}
