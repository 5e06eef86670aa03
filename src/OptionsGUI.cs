using UnityEngine;

/// <summary>
/// The options popup of the menu and the game: sound effects and music on or off, kept in the
/// profile. It is open while its panel is shown; in the game closing it shows the in-game menu again.
/// </summary>
public class OptionsGUI : MonoBehaviour
{
	public static OptionsGUI s_Instance;

	public GameObject optionsPanel;
	public UICheckbox sfxCheckbox;
	public UICheckbox musicCheckbox;

	public bool bOpen
	{
		get { return optionsPanel != null && optionsPanel.activeInHierarchy; }
	}

	void Awake()
	{
		s_Instance = this;
	}

	public void OpenOptionsPopUp()
	{
		// In the game the popup replaces the in-game menu, which GameGUI.CloseOptions shows again.
		if (GameGUI.A != null)
			GameGUI.A.aok.gameObject.SetActive(false);
		optionsPanel.SetActive(true);
		sfxCheckbox.isChecked = PlayerManager.A.isSFX;
		musicCheckbox.isChecked = PlayerManager.A.musicEnabled;
	}

	void OnPress_ToggleSFX()
	{
		PlayerManager.A.isSFX = !PlayerManager.A.isSFX;
		sfxCheckbox.isChecked = PlayerManager.A.isSFX;
	}

	void OnPress_ToggleMusic()
	{
		PlayerManager.A.musicEnabled = !PlayerManager.A.musicEnabled;
		musicCheckbox.isChecked = PlayerManager.A.musicEnabled;
	}

	void OnPress_CloseOptions()
	{
		optionsPanel.SetActive(false);
		PlayerManager.A.SaveInfo();
		if (MainMenu.A != null)
			MainMenu.A.currentPopup = PopUpState.None;
		if (GameGUI.A != null)
			GameGUI.A.CloseOptions();
	}
}
