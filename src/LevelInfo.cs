/*
 * Fills one level card and starts the level it shows.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelInfo : MonoBehaviour {

	public Image LImage;
	public Text ID,Name,Task,Explanation;
	public GameObject Warning;

	public RectTransform rectTransfrorm{
		get;
		private set;
	}
	private int lvlID;
	private void Awake(){
		rectTransfrorm=GetComponent<RectTransform>();
	}
	public void OnPlayLevel(){
		Singleton<GUIController>.Instance.OnLvlSelect(lvlID);
	}

	public void SetInfo(Level level, int id){

		lvlID = id;
		ID.text=string.Empty+id;
		Name.text=level.lvlName;
		// The task template for the level's task type gets the level's limit.
		Task.text=string.Format(Level.tasks[(int)level.taskType],level.limit);


		// Semicolons in explanations become line breaks.
		string exp = level.explanation.Replace(';', '\n');
		Explanation.text=exp;

	}

}
