/*
 * Runs the favorite-choice screen. StartAnim resets the backdrop to transparent black, shows the
 * prompt, stops the choices' animators and plays the screen's Animator. Choosing stores the
 * favorite and starts a fade toward white, painted in both Update and LateUpdate. When the fade
 * ends, a player with no rounds played sees a random multi-line text, while anyone else goes to
 * the stored level through ToGameMenu.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class SelectFavorite : MonoBehaviour
{
	public enum Favorite
	{
		FAVORITE_NONE = -1,
		FAVORITE_CAT = 0,
		FAVORITE_GRANDMA = 1,
		FAVORITE_LOVE = 2
	};

	public Image boundBack;

	public GameObject favoriteText, favorites;

	public Text onlyBecoseText;
	static char[] splitter = { '\n' };
	public Text[] textonlys;
	public string[] onlyBecoseStrs;

	private int nextLvl;

	public void StartAnim(int lvlID) {
		fadeWhiteFactor = 0f;
		isStartFadeOut = false;
		// The backdrop sits behind its siblings while transparent, and MakeAnim moves it in front,
		// where UI draws last, so the fade paints over the rest.
		boundBack.transform.SetAsFirstSibling();
		blackAlphaColor = PlayerInfo.Instance.blackColor;
		blackAlphaColor.a = 0f;
		boundBack.color = blackAlphaColor;

		favoriteText.SetActive(true);
		favorites.SetActive(false);
		foreach(Transform tr in favorites.transform.GetChild(0).transform) {
			Animator anim = tr.GetComponent<Animator>();
			if(anim != null) {
				anim.enabled = false;
			}
		}

		nextLvl = lvlID;

		GetComponent<Animator>().enabled = true;
	}

	public void SelectCharacter(int character) {
		PlayerInfo.Instance.favorite = (Favorite)character;
		isStartFadeOut = true;
	}

	public void MakeAnim(GameObject obj) {
		Animator anim = obj.GetComponent<Animator>();
		if(anim != null) {
			anim.enabled = true;
		}

		boundBack.transform.SetAsLastSibling();
	}

	#region fade_out_whire
	private float fadeWhiteFactor;
	private bool isStartFadeOut;
	private Color blackAlphaColor;
	public void ToGameMenu() {
		GUIController.Instance.OnLvlSelect(nextLvl);
	}

	void Update() {
		if(isStartFadeOut) {
			// Grows by half of each frame's time, so the fade takes two seconds; after 1.2 s the
			// factor is 0.6.
			fadeWhiteFactor += Time.deltaTime / 2;
			if(fadeWhiteFactor >= 1f) {
				// The end of the fade runs once.
				isStartFadeOut = false;
				if(PlayerInfo.Instance.totalRound <= 0) {
					string text = LocalizationController.Instance.GetStr(onlyBecoseStrs[UnityEngine.Random.Range(0, onlyBecoseStrs.Length)]);
					onlyBecoseText.text = text;
					GetComponent<Animator>().SetTrigger("StupidText");
					onlyBecoseText.transform.SetAsLastSibling();
					string[] lines = text.Split(splitter, StringSplitOptions.RemoveEmptyEntries);
					int startIndex = lines.Length - 1;
					for(int i = textonlys.Length - 1; i > startIndex; i--) {
						textonlys[i].text = string.Empty;
					}

					for(int i = lines.Length - 1; i >= 0 ; i--) {
						textonlys[startIndex--].text = LocalizationController.Instance.GetStr(lines[i]);
					}
				} else {
					ToGameMenu();
				}
				return;
			}

			if(boundBack != null) {
				boundBack.color = Utils.LerpColor(ref blackAlphaColor, ref PlayerInfo.Instance.whiteColor, fadeWhiteFactor);
			} else {
				Camera.main.backgroundColor = PlayerInfo.Instance.blackColor;
			}
		}
	}

	/// <summary>
	/// Paints the same fade color again after all Update calls of the frame.
	/// </summary>
	void LateUpdate() {
		if(isStartFadeOut) {
			if(boundBack != null) {
				boundBack.color = Utils.LerpColor(ref blackAlphaColor, ref PlayerInfo.Instance.whiteColor, fadeWhiteFactor);
			} else {
				Camera.main.backgroundColor = PlayerInfo.Instance.blackColor;
			}
		}
	}

	#endregion
}
