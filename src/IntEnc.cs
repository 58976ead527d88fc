/*
 * Keeps int, float and bool values in memory only as the value XOR a random key, and decodes them
 * on each read. IntEnc does the encoding. FloatEnc and BoolEnc each wrap an IntEnc that holds the
 * float's raw bits, or 1 and 0. Converting from a plain value draws a new key, so every operator
 * result is re-keyed. Saving and loading go through SPlayerPrefs with the decoded value.
 */
using System;

/// <summary>
/// An int kept XOR-encoded in memory. Read it with GetValue(); saved through SPlayerPrefs.
/// </summary>
public struct IntEnc
{
	/// <summary>
	/// Holds value ^ key: value 5 with key 3 is kept as 6, and GetValue gives back 6 ^ 3 = 5.
	/// </summary>
	int encoded;
	int key;

	public IntEnc(int value, int key)
	{
		this.key = key;
		encoded = value ^ key;
	}

	public int GetValue()
	{
		return encoded ^ key;
	}

	public void SerializeStr(string strKey)
	{
		// Stores the decoded value, so the in-memory key is never written out; SPlayerPrefs
		// applies its own mask on top.
		SPlayerPrefs.SetInt(strKey, GetValue());
	}

	public static IntEnc DeSerializeFromStr(string strKey, int defaultValue)
	{
		// The int from SPlayerPrefs, or defaultValue when the key is absent, becomes an IntEnc
		// through the implicit conversion, so it gets a fresh key.
		return SPlayerPrefs.GetInt(strKey, defaultValue);
	}

	public static implicit operator IntEnc(int value) { return new IntEnc(value, NewKey()); }
	public static implicit operator int(IntEnc value) { return value.GetValue(); }
	/// <summary>
	/// Each result is a plain int that the implicit conversion re-encodes under a new key.
	/// </summary>
	public static IntEnc operator ++(IntEnc a) { return a.GetValue() + 1; }
	public static IntEnc operator +(IntEnc a, IntEnc b) { return a.GetValue() + b.GetValue(); }
	public static bool operator >(IntEnc a, IntEnc b) { return a.GetValue() > b.GetValue(); }
	public static bool operator <(IntEnc a, IntEnc b) { return a.GetValue() < b.GetValue(); }
	public static bool operator >=(IntEnc a, IntEnc b) { return a.GetValue() >= b.GetValue(); }
	public static bool operator <=(IntEnc a, IntEnc b) { return a.GetValue() <= b.GetValue(); }

	public override string ToString()
	{
		return GetValue().ToString();
	}

	internal static int NewKey()
	{
		return Random.Shared.Next();
	}
}

/// <summary>
/// A float kept encoded in memory, as its bits XOR a key.
/// </summary>
public struct FloatEnc
{
	IntEnc bits;

	public float GetValue()
	{
		return BitConverter.Int32BitsToSingle(bits.GetValue());
	}

	public void SerializeStr(string strKey)
	{
		bits.SerializeStr(strKey);
	}

	public static FloatEnc DeSerializeFromStr(string strKey, float defaultValue)
	{
		FloatEnc result = new FloatEnc();
		// The default goes in as raw bits, so a missing entry decodes back to exactly
		// defaultValue.
		result.bits = IntEnc.DeSerializeFromStr(strKey, BitConverter.SingleToInt32Bits(defaultValue));
		return result;
	}

	public static implicit operator FloatEnc(float value)
	{
		FloatEnc result = new FloatEnc();
		result.bits = BitConverter.SingleToInt32Bits(value);
		return result;
	}
	public static implicit operator float(FloatEnc value) { return value.GetValue(); }
	public static FloatEnc operator +(FloatEnc a, FloatEnc b) { return a.GetValue() + b.GetValue(); }

	public override string ToString()
	{
		return GetValue().ToString();
	}
}

/// <summary>
/// A bool kept encoded in memory.
/// </summary>
public struct BoolEnc
{
	IntEnc bits;

	public bool GetValue()
	{
		return bits.GetValue() != 0;
	}

	public void SerializeStr(string strKey)
	{
		bits.SerializeStr(strKey);
	}

	public static BoolEnc DeSerializeFromStr(string strKey, bool defaultValue)
	{
		BoolEnc result = new BoolEnc();
		result.bits = IntEnc.DeSerializeFromStr(strKey, defaultValue ? 1 : 0);
		return result;
	}

	public static implicit operator BoolEnc(bool value)
	{
		BoolEnc result = new BoolEnc();
		result.bits = value ? 1 : 0;
		return result;
	}
	public static implicit operator bool(BoolEnc value) { return value.GetValue(); }

	public override string ToString()
	{
		return GetValue().ToString();
	}
}
