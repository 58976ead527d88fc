/*
 * Switches the main menu between the play button and a level list. The list is filled with one
 * entry per level prefab, and play starts the player's saved level.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	#region PUBLIC_VARIABLES

	public Button playBtn;
	public RectTransform levelPanel;
	public LevelInfo levelInfo;

	#endregion
	private bool isLvlPanelFilled;

	public void MakeMainMenu() {
		GameController.Instance.UpdateSkin();
	}

	public void HideLvlPanel() {
		levelPanel.gameObject.SetActive(false);
		playBtn.gameObject.SetActive(true);
	}

	public void ShowLvlPanel() {
		levelPanel.gameObject.SetActive(true);
		playBtn.gameObject.SetActive(false);
		FillLvlPanel();
	}

	/// <summary>
	/// One LevelInfo per level prefab, the first being levelInfo itself, a row of lvlInfoSize and
	/// lvlInfoShift apart.
	/// </summary>
	private void FillLvlPanel() {
		// The panel is built only on the first ShowLvlPanel, since nothing clears
		// isLvlPanelFilled.
		if(isLvlPanelFilled) {
			return;
		}
		isLvlPanelFilled = true;
		Level[] levels = GameController.Instance.lvlPrefabs;
		for(int i = 0; i < levels.Length; i++) {
			LevelInfo info = i == 0 ? levelInfo : Instantiate(levelInfo);
			info.name = "LevelInfo" + i;
			info.transform.SetParent(levelPanel, false);
			info.SetInfo(levels[i], i);
			// Entries stack downward: with size 100 and shift 10, entry i 2 sits at y -220.
			info.rectTransfrorm.anchoredPosition = new Vector2(0, -i * (GUIController.lvlInfoSize + GUIController.lvlInfoShift));
		}
	}

	public void OnPlayPress() {
		GUIController.Instance.OnLvlSelect(PlayerInfo.Instance.lvl.GetValue());
	}
}
