using UnityEngine;

/// <summary>
/// PlayerPrefs with the int values stored XOR-encoded under the same keys.
/// </summary>
public static class SPlayerPrefs
{
	const int Mask = 0x5A3C96E1;

	public static int GetInt(string key, int defaultValue = 0)
	{
		return PlayerPrefs.HasKey(key) ? PlayerPrefs.GetInt(key) ^ Mask : defaultValue;
	}

	public static void SetInt(string key, int value)
	{
		PlayerPrefs.SetInt(key, value ^ Mask);
	}

	public static void Save()
	{
		PlayerPrefs.Save();
	}
}
