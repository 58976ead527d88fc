/*
 * Three tests drive the game through Launch: a fresh start shows the main menu, schedules its
 * reminders and uses the black colour for the camera; progress written by Serrialize comes back in
 * a new Launch on the same data folder; and bad commands get a message while the game stays on the
 * menu.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
	[Fact]
	public void LaunchShowsMainMenuAndSchedulesFiveReminders()
	{
		using (Launch game = new Launch())
		{
			string screen = game.Show();
			Assert.Contains("state: Menu", screen);
			Assert.Contains("screen MainMenu:", screen);
			Assert.Contains("[PlayButton] DON'T PLAY", screen);
			// Five reminders are expected from this one launch. The notification stub keeps each
			// scheduled one in Scheduled until it is cancelled.
			Assert.Equal(5, AndroidNotificationManager.Instance.Scheduled.Count);
			Assert.True(game.Logged("[Ads] initialize"));
			Assert.Equal(PlayerInfo.Instance.blackColor, Camera.main.backgroundColor);
		}
	}

	[Fact]
	public void ProgressSavedBySerrializeComesBackAfterANewStart()
	{
		string dataPath;
		using (Launch first = new Launch())
		{
			dataPath = first.dataPath;
			PlayerInfo.Instance.lvl = 0;
			PlayerInfo.Instance.currentFaforite = 4;
			PlayerInfo.Instance.totalRound = 9;
			PlayerInfo.Instance.Serrialize();
			// Pause and quit end the first launch the way the app would, before the second launch
			// reads the same data folder.
			first.Run("pause", "quit");
		}
		using (Launch second = new Launch(dataPath))
		{
			Assert.Equal(4, PlayerInfo.Instance.currentFaforite.GetValue());
			Assert.Equal(9, PlayerInfo.Instance.totalRound.GetValue());
			Assert.Contains("pets lost: 4", second.Show());
		}
	}

	[Fact]
	public void AnUnknownCommandOrNameIsAnsweredWithAMessage()
	{
		using (Launch game = new Launch())
		{
			Assert.Contains("Unknown command 'jump'.", game.Run("jump"));
			Assert.Contains("No object is named 'Nobody'.", game.Run("tap Nobody"));
			Assert.Contains("needs a number", game.Run("wait soon"));
			Assert.Contains("state: Menu", game.Show());
		}
	}
}
