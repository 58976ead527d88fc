using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Main menu; Play starts the player's saved level.
/// </summary>
public class MainMenu : MonoBehaviour {

	#region PUBLIC_VARIABLES

	public Button playBtn;
	public RectTransform levelPanel;
	public LevelInfo levelInfo;

	#endregion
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
	}

	public void OnPlayPress() {
		GUIController.Instance.OnLvlSelect(PlayerInfo.Instance.lvl.GetValue());
	}
}
