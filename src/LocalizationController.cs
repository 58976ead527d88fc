/*
 * Loads localized strings from a key=value text file in StreamingAssets, picked by the system
 * language and falling back to a default file if that yields nothing. GetStr looks up a key after
 * replacing a favorite placeholder and returns the key itself when no entry exists. PlayerInfo is
 * deserialized first so favoriteTag matches the saved favorite.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using System.Threading;

public class LocalizationController : Singleton<LocalizationController>
{
    protected Dictionary<string, string> localStrs = new Dictionary<string, string>();
    private string fileLocals = string.Empty;

	public override void AfterInitInstance()
    {
        Singleton<PlayerInfo>.Instance.DeSerialize();

        int loadedLines = 0;
        ReadLocalizationFile();
        string[] lines = fileLocals.Split(new char[] { '\n' });
        foreach (string line in lines)
        {
            try
            {
                // Lines under 3 characters and lines starting with // are skipped.
                if (line.Length < 3)
                    continue;
                if (line.Length >= 2 && line[0] == '/' && line[1] == '/')
                    continue;
                string[] tmpFild = new string[2];
                // Spaces around the first equals sign are dropped and the line is split there, and
                // escaped \n becomes a newline. For example "menu_play = Play\\nNow" gives key
                // "menu_play" and a two-line value.
                string newLine = line.Replace(" = ", "=");
                int idx = newLine.IndexOf('=');
                tmpFild[0] = newLine.Substring(0, idx);
                tmpFild[1] = newLine.Substring(idx + 1);

                // A line with no '=' makes Substring throw, and a repeated key makes Add throw;
                // the catch skips both, so the first value of a key wins.
                localStrs.Add(tmpFild[0], tmpFild[1].Replace("\\n", "\n"));
                loadedLines++;
            }
            catch (Exception)
            { }
        }

		Debug.Log ( "LocalizationController: " + loadedLines + " lines loaded" );
	}

    public string GetStr(string strID)
    {
        // Only IDs longer than 3 characters that end with '}' are searched. For example "lose_{*}"
        // becomes "lose_{G}" when the favorite is grandma.
        if (strID.Length > 3 && strID[strID.Length - 1] == '}')
        {
            strID = strID.Replace("{*}", Singleton<PlayerInfo>.Instance.favoriteTag);
        }
        string outStr;
        return localStrs.TryGetValue(strID, out outStr) ? outStr : strID;
    }

    void Awake()
    {
        InitInstance();
    }

	void CheckFileByPath( string filePath )
	{
		// URL-style paths are fetched with WWW, blocking the calling thread in 20 ms sleeps until
		// done; plain paths are read straight from disk.
		if ( filePath.Contains( "://" ) )
		{
			WWW www = new WWW( filePath );
			while ( !www.isDone )
				System.Threading.Thread.Sleep( 20 );
			fileLocals = www.text;
			www.Dispose();
		}
		else
			fileLocals = File.ReadAllText( filePath );
	}

    void ReadLocalizationFile()
    {
        SystemLanguage appLanguage = Application.systemLanguage;
		// The file name uses the SystemLanguage enum name, for example Localization_French.txt.
		string localizationFilePath = Path.Combine( Application.streamingAssetsPath, "Localization/Localization_" + appLanguage + ".txt" );
		try
		{
			CheckFileByPath( localizationFilePath );
		}
		catch ( Exception ) { }
		
		// Errors from the language file are swallowed and leave the text empty, which triggers the
		// fallback; errors reading the fallback are not caught.
		if ( fileLocals.Length == 0 )
		{
            localizationFilePath = Path.Combine(Application.streamingAssetsPath, "Localization/Localization.txt");
			CheckFileByPath( localizationFilePath );
		}
    }
}
