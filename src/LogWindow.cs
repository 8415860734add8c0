/*
 * Shows the latest Log message in a child Text, replacing any earlier text. Calls made before
 * Awake are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

public class LogWindow : MonoBehaviour
{
	static LogWindow _instance;

	private Text text;
	
	void Awake()
	{
		_instance = this;
		this.text = GetComponentInChildren<Text>();
	}

	public static void Log(string text)
	{
		if (_instance != null)
		{
			_instance.text.text = text;
		}
	}
}
