using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One launch of the start's scene, driven by its commands, with a data folder of its own (or the
/// folder of an earlier launch), the printed screen and the log lines.
/// </summary>
public class Launch : IDisposable
{
	public readonly string dataPath;
	public readonly Host host;
	public readonly StringWriter screen = new StringWriter();
	public readonly List<string> log = new List<string>();

	public Launch(string dataPath = null)
	{
		EngineLoop.Reset();
		AndroidInAppPurchaseManager.Reset();
		GPGManager.Reset();
		UnityEngine.Random.InitState(7);
		this.dataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", this.dataPath);
		Debug.Logged += log.Add;
		host = new Host(screen);
	}

	/// <summary>
	/// Runs the commands and returns what they printed.
	/// </summary>
	public string Run(params string[] commands)
	{
		int start = screen.ToString().Length;
		foreach (string command in commands)
			host.Run(command);
		return screen.ToString().Substring(start);
	}

	public string Show()
	{
		return Run("show");
	}

	/// <summary>
	/// From the main menu to the given level through the favourite screen.
	/// </summary>
	public void Play(int level, int favorite = 0)
	{
		Run("send Canvas OnLvlSelect " + level, "send FavoriteMenu SelectCharacter " + favorite, "wait 2.1");
		if (PlayerInfo.Instance.totalRound <= 0)
			Run("send FavoriteMenu ToGameMenu");
		Run("wait 0.2");
	}

	public bool Logged(string text)
	{
		return log.Any(line => line.Contains(text));
	}

	public void Dispose()
	{
		Debug.Logged -= log.Add;
		Assert.Empty(log.Where(line => line.StartsWith("[Error]")));
		EngineLoop.Reset();
	}
}
