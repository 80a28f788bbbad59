/*
 * Drives the title screen. Awake sets which menus and the blocker start visible, fills the
 * continue, version and old-save labels from the save file, and starts a delayed Game Jolt sign-in
 * check. OnEnable subscribes to each button and submenu cancel event, and OnDisable removes the
 * same subscriptions. Navigation handlers swap which menu GameObject is active and slide the
 * incoming one into place with a Go tween. Continue, king and queen all end in StartGame, which
 * hands a save file, or null for a new game, to Game.Instance.
 */
using UnityEngine;
using System.Collections;

public class StartWindow : MonoBehaviour 
{
	#region Declarations

	[SerializeField]
	MenuButton continueButton;
	[SerializeField]
	MenuButton newgameButton;
	[SerializeField]
	MenuButton newgameConfirmButton;
	[SerializeField]
	MenuButton newgameCancelButton;

	[SerializeField]
	MenuButton newgameKingButton;
	[SerializeField]
	MenuButton newgameQueenButton;
	[SerializeField]
	MenuButton newgameGenderCancelButton;

	[SerializeField]
	MenuButton extrasButton;
	[SerializeField]
	MenuButton extrasCancelButton;
	[SerializeField]
	MenuButton gamejoltButton;
	[SerializeField]
	MenuButton quitButton;

	/// <summary>
	/// These four menus are switched by toggling their GameObjects; each navigation method
	/// deactivates the outgoing menu and activates the incoming one.
	/// </summary>
	[SerializeField]
	MenuController mainMenu;
	[SerializeField]
	MenuController newgameSubMenu;
	[SerializeField]
	MenuController extrasSubMenu;
	[SerializeField]
	MenuController newgameGenderMenu;

	[SerializeField]
	TextMesh gamejoltText;

	// blocks the window when in
	// transition.
	[SerializeField]
	GameObject menuBlocker;

	[SerializeField]
	TextMesh versionText;

	[SerializeField]
	GameObject oldSaveVersion;
	[SerializeField]
	TextMesh oldSaveVersionLabel;

	/// <summary>
	/// Tweened to its local origin over one second when a game starts.
	/// </summary>
	[SerializeField]
	private Transform statsPanelToZeroOut;

	[SerializeField]
	private TextMesh continueDayLabel;

	[SerializeField]
	private GameObject completeGameIcon;

	/// <summary>
	/// Its asset name is compared with each saved variableID in Awake, and a saved vInt of -1 for
	/// it turns on completeGameIcon.
	/// </summary>
	[SerializeField]
	private VariableData gameProgressionVariable;

	/// <summary>
	/// Set when the Game Jolt sign-in dialog opens and cleared in its callback, so a second press
	/// cannot open another dialog.
	/// </summary>
	private bool isSigningInToGamejolt;

	#endregion

	#region MonoBehaviour

	void Awake()
	{
		// hax.
		mainMenu.gameObject.SetActive(true);
		newgameSubMenu.gameObject.SetActive(false);
		extrasSubMenu.gameObject.SetActive(false);
		newgameGenderMenu.gameObject.SetActive(false);

		menuBlocker.SetActive(false);

		newgameButton.gameObject.SetActive(true);

		completeGameIcon.SetActive(false);

		// Each save state is handled separately: no save hides continue; a current-version save
		// fills the day label and may show the complete icon; an older-version save hides continue
		// and shows the old-version notice instead.
		SaveLoad.ExistingSaveTypes saveType = SaveLoad.DoesSaveFileExist();

		if (saveType == SaveLoad.ExistingSaveTypes.NoSave)
		{
			continueButton.gameObject.SetActive(false);

			oldSaveVersion.SetActive(false);
		}
		else if (saveType == SaveLoad.ExistingSaveTypes.SaveExistsCorrectVersion)
		{
			oldSaveVersion.SetActive(false);

			SaveFile saveFile = SaveLoad.GetSaveData();

			if (saveFile != null)
			{
				continueDayLabel.text = "Day " + saveFile.dayNum.ToString();

				// Every entry is scanned without stopping at a match, so the icon turns on if any
				// entry for the progression variable holds -1.
				for (int i = 0; i < saveFile.variableStates.Length; i++)
				{
					if (saveFile.variableStates[i].variableID == (gameProgressionVariable.name) && saveFile.variableStates[i].vInt == -1)
					{
						completeGameIcon.SetActive(true);
					}
				}
			}
		}
		else if (saveType == SaveLoad.ExistingSaveTypes.SaveExistsWrongVersion)
		{
			oldSaveVersion.SetActive(true);
			continueButton.gameObject.SetActive(false);

			SaveFile saveFile = SaveLoad.GetSaveData();

			if (saveFile != null)
			{
				oldSaveVersionLabel.text = "Save file is for an older\nversion of the game ( " + saveFile.gameVersionString + " )";
			}
			else
			{
				oldSaveVersionLabel.gameObject.SetActive(false);
			}
		}

		this.versionText.text = "Version " + Version.GetFormattedVersionString();

		StartCoroutine(WaitAndUpdateSignIn());
	}

	IEnumerator WaitAndUpdateSignIn()
	{
		// Waits 0.35 seconds before looking up the Game Jolt manager; if it is still missing, only
		// a warning is logged and the label stays unchanged.
		yield return new WaitForSeconds(0.35f);
		
		if (GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance != null)
		{
			bool isSignedIn = (GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null);

			if (isSignedIn)
			{
				gamejoltText.text = "Signed in to Game Jolt as " + GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser.Name;
			}
		}
		else
		{
			Debug.LogWarning("No Instance of GameJolt API Manager was found.");
		}
	}

	void OnEnable()
	{
		// Each += here has a matching -= in OnDisable; without that pairing, re-enabling would
		// attach a handler twice.
		this.continueButton.OnPressed += ContinueButton_OnPressed;
		this.newgameButton.OnPressed += NewgameButton_OnPressed;
		this.extrasButton.OnPressed += ExtrasButton_OnPressed;
		this.extrasCancelButton.OnPressed += ExtrasCancelButton_OnPressed;
		this.newgameConfirmButton.OnPressed += NewgameConfirmButton_OnPressed;
		this.newgameCancelButton.OnPressed += NewgameCancelButton_OnPressed;
		this.gamejoltButton.OnPressed += GamejoltButton_OnPressed;
		this.quitButton.OnPressed += QuitButton_OnPressed;

		this.newgameSubMenu.OnMenuCancelled += NewgameSubmenuCancelled;
		this.extrasSubMenu.OnMenuCancelled += ExtrasSubmenuCancelled;

		this.newgameGenderMenu.OnMenuCancelled += NewgameGenderMenu_OnMenuCancelled;
		this.newgameGenderCancelButton.OnPressed += NewgameGenderCancelButton_OnPressed;
		this.newgameKingButton.OnPressed += NewgameKingButton_OnPressed;
		this.newgameQueenButton.OnPressed += NewgameQueenButton_OnPressed;
	}

	void OnDisable()
	{
		this.continueButton.OnPressed -= ContinueButton_OnPressed;
		this.newgameButton.OnPressed -= NewgameButton_OnPressed;
		this.extrasButton.OnPressed -= ExtrasButton_OnPressed;
		this.extrasCancelButton.OnPressed -= ExtrasCancelButton_OnPressed;
		this.newgameConfirmButton.OnPressed -= NewgameConfirmButton_OnPressed;
		this.newgameCancelButton.OnPressed -= NewgameCancelButton_OnPressed;
		this.gamejoltButton.OnPressed -= GamejoltButton_OnPressed;
		this.quitButton.OnPressed -= QuitButton_OnPressed;

		this.newgameSubMenu.OnMenuCancelled -= NewgameSubmenuCancelled;
		this.extrasSubMenu.OnMenuCancelled -= ExtrasSubmenuCancelled;

		this.newgameGenderMenu.OnMenuCancelled -= NewgameGenderMenu_OnMenuCancelled;
		this.newgameGenderCancelButton.OnPressed -= NewgameGenderCancelButton_OnPressed;
		this.newgameKingButton.OnPressed -= NewgameKingButton_OnPressed;
		this.newgameQueenButton.OnPressed -= NewgameQueenButton_OnPressed;
	}

	#endregion

	void GamejoltButton_OnPressed (MenuButton obj)
	{
		if (!isSigningInToGamejolt)
		{
			// Blocks the window and ControlSystem and hides the extras menu while the dialog is
			// up; the callback undoes all of these whether or not sign-in succeeded.
			menuBlocker.SetActive(true);

			isSigningInToGamejolt = true;

			ControlSystem.IsControlBlocked = true;
		
			extrasSubMenu.gameObject.SetActive(false);

			GameJolt.UI.Manager.Instance.ShowSignIn((success) =>
			                                        {
				// The success argument is not read; the label depends only on whether the manager
				// now has a current user.
				if (GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser != null)
				{
					Debug.Log("signed in!");
					gamejoltText.text = "Signed in to Game Jolt as " + GameJolt.API.Core.MonoSingleton<GameJolt.API.Manager>.Instance.CurrentUser.Name;
				}
				else
				{
					Debug.Log("didn't sign in!");
					gamejoltText.text = "Not signed in to Game Jolt";
				}
				

				isSigningInToGamejolt = false;

				ControlSystem.IsControlBlocked = false;
				
				menuBlocker.SetActive(false);
				
				extrasSubMenu.gameObject.SetActive(true);
			});
		}
	}

	void QuitButton_OnPressed (MenuButton obj)
	{
		// GET OUTTA HERE!
		Application.Quit();
	}

	void ContinueButton_OnPressed (MenuButton obj)
	{
		StartGame(SaveLoad.GetSaveData(), true);
	}

	void NewgameConfirmButton_OnPressed (MenuButton obj)
	{
		PresentGenderSubmenu();
	}

	void NewgameCancelButton_OnPressed (MenuButton obj)
	{
		NewgameSubmenuCancelled(null);
	}

	void ExtrasCancelButton_OnPressed (MenuButton obj)
	{
		ExtrasSubmenuCancelled(null);
	}

	void NewgameButton_OnPressed (MenuButton obj)
	{
		// The newgame submenu is shown first only when a save exists, because choosing king or
		// queen deletes that save; with no save, the gender menu opens directly.
		SaveLoad.ExistingSaveTypes saveType = SaveLoad.DoesSaveFileExist();
		
		if (saveType == SaveLoad.ExistingSaveTypes.NoSave)
		{
			PresentGenderSubmenu();
		}
		else
		{
			SendInNewgameSubmenu();
		}
	}

	void PresentGenderSubmenu()
	{
		// This method is reached from the main menu or the newgame submenu, so tweens on both are
		// killed and both are hidden.
		Go.killAllTweensWithTarget(mainMenu.transform);
		Go.killAllTweensWithTarget(newgameSubMenu.transform);
		mainMenu.gameObject.SetActive(false);
		newgameSubMenu.gameObject.SetActive(false);

		newgameGenderMenu.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(newgameGenderMenu.transform);
		// Incoming menus start 0.5 units to the right and ease to the origin over 0.2 seconds;
		// killing their tweens first keeps an earlier slide from overriding this one.
		newgameGenderMenu.transform.localPosition = Vector3.right * 0.5f;
		Go.to(newgameGenderMenu.transform, 0.2f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));
	}

	void NewgameGenderMenu_OnMenuCancelled (MenuController obj)
	{
		NewgameGenderCancelButton_OnPressed(null);
	}

	void NewgameGenderCancelButton_OnPressed (MenuButton obj)
	{
		mainMenu.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(newgameGenderMenu.transform);
		newgameGenderMenu.gameObject.SetActive(false);
		Go.killAllTweensWithTarget(mainMenu.transform);
		// The main menu returns from 0.5 units to the left, the opposite direction to a submenu
		// entering.
		mainMenu.transform.localPosition = Vector3.left * 0.5f;
		Go.to(mainMenu.transform, 0.2f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));
	}

	void NewgameKingButton_OnPressed (MenuButton obj)
	{
		// The save is deleted before StartGame receives null; king passes playerIsMale as true and
		// queen passes false.
		SaveLoad.DeleteSave();

		StartGame(null, true);
	}

	void NewgameQueenButton_OnPressed (MenuButton obj)
	{
		SaveLoad.DeleteSave();
		
		StartGame(null, false);
	}

	void ExtrasButton_OnPressed (MenuButton obj)
	{
		SendInExtrasSubmenu();
	}

	void StartGame(SaveFile saveFile, bool playerIsMale = true)
	{
		// The blocker is turned on before Game.Instance.StartGame, so the menu cannot be used
		// while the game takes over.
		Go.to(statsPanelToZeroOut, 1f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));


		menuBlocker.SetActive(true);
		Game.Instance.StartGame(saveFile, playerIsMale);
	}

	// this takes us back to the main,
	// default menu.
	void NewgameSubmenuCancelled (MenuController obj)
	{
		mainMenu.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(newgameSubMenu.transform);
		newgameSubMenu.gameObject.SetActive(false);
		Go.killAllTweensWithTarget(mainMenu.transform);
		mainMenu.transform.localPosition = Vector3.left * 0.5f;
		Go.to(mainMenu.transform, 0.2f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));
	}

	// this sends us to the new game submenu.
	void SendInNewgameSubmenu()
	{
		Go.killAllTweensWithTarget(mainMenu.transform);
		mainMenu.gameObject.SetActive(false);
		newgameSubMenu.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(newgameSubMenu.transform);
		newgameSubMenu.transform.localPosition = Vector3.right * 0.5f;
		Go.to(newgameSubMenu.transform, 0.2f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));
	}

	// this takes us back to the main,
	// default menu.
	void ExtrasSubmenuCancelled (MenuController obj)
	{
		mainMenu.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(extrasSubMenu.transform);
		extrasSubMenu.gameObject.SetActive(false);
		Go.killAllTweensWithTarget(mainMenu.transform);
		mainMenu.transform.localPosition = Vector3.left * 0.5f;
		Go.to(mainMenu.transform, 0.2f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));
	}
	
	// this sends us to the Extras submenu.
	void SendInExtrasSubmenu()
	{
		Go.killAllTweensWithTarget(mainMenu.transform);
		mainMenu.gameObject.SetActive(false);
		extrasSubMenu.gameObject.SetActive(true);
		Go.killAllTweensWithTarget(extrasSubMenu.transform);
		extrasSubMenu.transform.localPosition = Vector3.right * 0.5f;
		Go.to(extrasSubMenu.transform, 0.2f, new GoTweenConfig().localPosition(Vector3.zero).setEaseType(GoEaseType.QuintOut));
	}

}
