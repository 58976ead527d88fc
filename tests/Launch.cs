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

	/// <summary>
	/// A new launch playing the level, saved as the player's level so that a restart replays it;
	/// the zone name counter and the saved zones are the game's statics, so they start afresh.
	/// </summary>
	public static Launch Start(int index)
	{
		GameZone.uniqueIDCounter = 0;
		Level5.savedZone = null;
		Launch game = new Launch();
		PlayerInfo.Instance.lvl = index;
		game.Play(index);
		return game;
	}

	/// <summary>
	/// The level has ended in this state and the screen that follows shows.
	/// </summary>
	public void Ends(GameController.GameState state, string screen)
	{
		Assert.Equal(state, GameController.Instance.gameState);
		Assert.Contains("screen " + screen + ":", Show());
	}

	/// <summary>
	/// From the lose screen back into the level.
	/// </summary>
	public void Restart()
	{
		Run("send LoseMenu EndAnim", "tap " + (GUIController.Instance.loseMenu.restartBtn.gameObject.activeSelf ? "RestartButton" : "RestartButton2"), "wait 0.2");
	}

	public bool Logged(string text)
	{
		return log.Any(line => line.Contains(text));
	}

	public void Dispose()
	{
		Debug.Logged -= log.Add;
		Assert.Equal("", string.Join("\n", log.Where(line => line.StartsWith("[Error]"))));
		EngineLoop.Reset();
	}
}
