using UnityEngine;

/// <summary>
/// One registered object per type. Instance finds and initialises the scene's object when nothing
/// has registered yet, so it may be used before that object's Awake; null when the scene has none.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
	static T instance;
	bool isInstanceInit;

	public static T Instance
	{
		get
		{
			if (instance == null)
			{
				T found = FindObjectOfType<T>();
				if (found != null)
					found.InitInstance();
			}
			return instance;
		}
	}

	public void InitInstance()
	{
		if (isInstanceInit)
			return;
		isInstanceInit = true;
		instance = (T)this;
		AfterInitInstance();
	}

	public virtual void AfterInitInstance()
	{
	}
}
