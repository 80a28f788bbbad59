using UnityEngine;

// This is a singleton scriptable object named Version that is located in the resources folder
// in GameData.
[CreateAssetMenu]
public class VersionData : ScriptableObject
{
	[SerializeField] private int subversionNumber;
	[SerializeField] private int patchNumber;
	[SerializeField] private int versionNumber = 1;
	
	/// <summary>
	/// Kept separate from the display version, so saves can stay compatible across releases.
	/// </summary>
	[SerializeField] private int saveFileVersion = 1;

	public int SaveFileVersion {
		get { return saveFileVersion; }
	}

	public string FormattedVersionString
	{
		get
		{
			// versionNumber 1, subversionNumber 2 and patchNumber 3 give "1.2.3".
			return versionNumber + "." + subversionNumber + "." + patchNumber;
		}
	}
}
