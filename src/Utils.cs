/*
 * Static helpers for blending colors and formatting times as text, plus instance methods that set,
 * test and clear bits in an int flag field passed by reference.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SocialPlatforms;

public class Utils {
	public static void ImgWithTextCentered(Image image, Text text, Vector2 center, float spaceBetween)
	{
		text.alignment = TextAnchor.MiddleLeft;
	}
	
	public static Color LerpColor(ref Color from, ref Color to, float factor)
	{
		Color result = new Color();

		// Mathf.Lerp clamps factor to 0..1, so each channel stays between its from and to values.
		result.r = Mathf.Lerp(from.r, to.r, factor);
		result.g = Mathf.Lerp(from.g, to.g, factor);
		result.b = Mathf.Lerp(from.b, to.b, factor);
		result.a = Mathf.Lerp(from.a, to.a, factor);

		return result;
	}
	
	public static string floatToStringTime(float time)
	{
		// For example, 5.5 becomes "05.50" and then "05:50"; the invariant culture guarantees a
		// dot separator for the Replace to find.
		string result = time.ToString("00.00", System.Globalization.CultureInfo.InvariantCulture);

		result = result.Replace('.', ':');	
		return result;
	}

	public static string floatToStringSecondTime(float time)
	{
		// For example, 75.4 rounds to 75, giving "1:15", and 65 gives "1:05".
		int roundVall = (int)Mathf.Round(time);

		int minutos = roundVall / 60;
		int segundos = roundVall % 60;

		return minutos + ":" + segundos.ToString("00");
	}

	public void SetFlag(ref int flag, int mask)
	{
		flag = flag | mask;
	}

	public bool IsFlag(ref int flag, int mask)
	{
		// True only when every bit of mask is set, so a mask of 0 always returns true.
		return (flag & mask) == mask;
	}

	public void RemoveFlag(ref int flag, int mask)
	{
		flag = flag & ~mask;
	}
}
