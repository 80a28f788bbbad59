using UnityEngine;

public class Version
{
	// Cached Version Data, since we grab the version in a bunch of places and don't want to
	// touch the disk to load the scriptable object of the VersionData repeatedly.
	private static VersionData cachedVersionData;
	
	// Public API
	public static string GetFormattedVersionString()
	{
		CheckAndLoadVersionDataIfNeeded();
		
		return cachedVersionData.FormattedVersionString;
	}

	public static int GetSaveFileVersionNumber()
	{
		CheckAndLoadVersionDataIfNeeded();
		
		return cachedVersionData.SaveFileVersion;
	}

	/// <summary>
	/// If the asset is missing, the cache stays null, the load is retried on every call, and both
	/// getters throw NullReferenceException.
	/// </summary>
	private static void CheckAndLoadVersionDataIfNeeded()
	{
		if (cachedVersionData == null)
		{
			cachedVersionData = Resources.Load<VersionData>("Version");
		}
	}
}
