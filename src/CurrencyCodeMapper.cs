using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// The symbol of an ISO 4217 currency code, from the region tables; the code itself when unknown.
/// </summary>
public static class CurrencyCodeMapper
{
	static Dictionary<string, string> symbols;

	public static string GetCurrencySymbol(string code)
	{
		if (symbols == null)
		{
			symbols = new Dictionary<string, string>();
			foreach (CultureInfo culture in CultureInfo.GetCultures(CultureTypes.SpecificCultures))
			{
				RegionInfo region = new RegionInfo(culture.Name);
				if (!symbols.ContainsKey(region.ISOCurrencySymbol))
					symbols.Add(region.ISOCurrencySymbol, region.CurrencySymbol);
			}
		}
		string symbol;
		return code != null && symbols.TryGetValue(code, out symbol) ? symbol : code;
	}
}
