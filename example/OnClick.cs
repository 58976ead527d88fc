using UnityEngine;

/// <summary>
/// What a button's click calls, as a scene would keep it: SendMessage of each method, with its
/// argument, to each target. Cloned with the button, so a cloned row calls its own component.
/// </summary>
public class OnClick : MonoBehaviour
{
	public Component[] targets;
	public string[] methods;
	public object[] args;

	public void Click()
	{
		for (int i = 0; i < methods.Length; i++)
		{
			if (args[i] == null)
				targets[i].SendMessage(methods[i]);
			else
				targets[i].SendMessage(methods[i], args[i]);
		}
	}
}
