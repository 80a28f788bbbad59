#region Using Statements

using UnityEngine;

#endregion

/// <summary>
/// Read-only display data for one character, stored as an asset. Both voice pitch values are
/// limited to 0.3–5 in the Inspector.
/// </summary>
public class CharacterData : ScriptableObject
{
	#region Variables

	#region Inspector

	//Sprite?
	[SerializeField]
	private Sprite sprite;

	//Color the character name is displayed in
	[SerializeField]
	private Color nameColor = Color.black;

	//Name they go by
	[SerializeField]
	private string characterName = string.Empty;

	//Pitch of voice, between min and max, random for each character 
	[SerializeField, Range(0.3f, 5.0f)]
	private float voicePitchMin = 1.0f;

	//Max version of voice pitch
	[SerializeField, Range(0.3f, 5.0f)]
	private float voicePitchMax = 1.0f;

	//Additionally scooched off screen when held edge of screen, because images have variable size. 0 = character is centered when pinned to edge of screen
	[SerializeField]
	private float extraOffscreenDistance;

	#endregion

	#endregion

	#region Properties

	//Sprite
	public Sprite Sprite
	{
		get { return sprite; }
	}

	//NameColor
	public Color NameColor
	{
		get { return nameColor; }
	}

	//Name
	public string CharacterName
	{
		get { return characterName; }
	}

	//VoicePitchMin
	public float VoicePitchMin
	{
		get { return voicePitchMin; }
	}

	//VoicePitchMax
	public float VoicePitchMax
	{
		get { return voicePitchMax; }
	}

	//ExtraOffscreen
	public float ExtraOffscreenDistance
	{
		// 0 leaves the character centred on the screen edge when pinned; larger values push it
		// further out.
		get { return extraOffscreenDistance; }
	}

	#endregion
}
