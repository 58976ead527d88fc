/*
 * Drives the whole game through a Launch, by text commands such as "tap", "press", "wait", "send"
 * and "pause", then checks the menus, the player's saved data and the log lines that the ads,
 * analytics, billing, sharing and sign-in calls write. Lose and Win play the first level to an
 * end, and most tests build on them: several losses add pets, raise round counts and open skip,
 * karma and tip paths. Tests that need the store start a loopback server first and point the game
 * at it through an environment variable, then clear that variable afterwards. Tests that check
 * saving run two launches on one data folder, the first paused before it is closed.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using Xunit;

/// <summary>
/// The screens and services around the levels, played on the first level (hold the circle at the
/// screen's centre) through the start's commands.
/// </summary>
public class ScreensTests
{
	static void Lose(Launch game)
	{
		// Letting go of the circle after 0.1 s loses the first level; the 0.8 s wait gives the
		// lose handling time to run before the state is checked.
		game.Run("press 360 640", "wait 0.1", "release", "wait 0.8");
		Assert.Equal(GameController.GameState.Lose, GameController.Instance.gameState);
	}

	static void Win(Launch game)
	{
		// The first level's timer starts at 3000 and falls about 1000 per second while held, so
		// 3.3 s of holding outlasts it with a margin.
		game.Run("press 360 640", "wait 3.3", "release", "wait 0.5");
		Assert.Equal(GameController.GameState.Win, GameController.Instance.gameState);
	}

	[Fact]
	public void PlayGoesThroughTheFavouriteScreenAndTheFirstRoundsJoke()
	{
		using (Launch game = new Launch())
		{
			game.Run("tap PlayButton");
			Assert.Contains("screen FavoriteMenu:", game.Show());
			// Choosing character 1 sets the favourite tag to "{G}"; the 2.1 s wait covers the fade
			// into the first round's joke text.
			game.Run("send FavoriteMenu SelectCharacter 1", "wait 2.1");
			Assert.Equal("{G}", PlayerInfo.Instance.favoriteTag);
			// The joke is drawn once, not again each frame.
			string joke = GUIController.Instance.favoriteMenu.onlyBecoseText.text;
			for (int i = 0; i < 10; i++)
			{
				game.Run("wait 0.0167");
				Assert.Equal(joke, GUIController.Instance.favoriteMenu.onlyBecoseText.text);
			}
			Assert.Contains("OnlyBecauseText: ", game.Show());
			Assert.Equal(GameController.GameState.Menu, GameController.Instance.gameState);
			// Only the explicit ToGameMenu message leaves the joke screen, which is why the state
			// is still Menu before it.
			game.Run("send FavoriteMenu ToGameMenu", "wait 0.1");
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			Assert.StartsWith("L1_", GameController.Instance.currentLevel.name);
			Assert.True(game.Logged("[Analytics] LevelStart 1"));
			Assert.True(game.Logged("[Ads] show banner bottom Menu"));
		}
	}

	[Fact]
	public void AfterTheFirstRoundTheFadeLeadsStraightToTheLevel()
	{
		using (Launch game = new Launch())
		{
			// With one round already played, the same fade leads straight into play instead of
			// stopping on the joke text.
			PlayerInfo.Instance.totalRound = 1;
			game.Run("tap PlayButton", "send FavoriteMenu SelectCharacter 2", "wait 2.1");
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			Assert.Equal("{H}", PlayerInfo.Instance.favoriteTag);
		}
	}

	[Fact]
	public void TheLevelPanelListsEveryLevelAndPlaysTheChosenOne()
	{
		using (Launch game = new Launch())
		{
			game.Run("tap LevelsButton");
			string panel = game.Show();
			Level[] levels = GameController.Instance.lvlPrefabs;
			Assert.Contains("[LevelInfo" + (levels.Length - 1) + "]", panel);
			Assert.Contains("LevelTask: survive 3000 second", panel);
			Assert.Contains("LevelExplanation: hold the circle / don't let go", panel);
			Assert.Contains("LevelName: " + levels[2].lvlName, panel);
			RectTransform row = (RectTransform)GUIController.Instance.mainMenu.levelPanel.Find("LevelInfo2");
			// Rows are laid out downward, each size plus shift below the last: row 2 sits at -2 *
			// (lvlInfoSize + lvlInfoShift).
			Assert.Equal(-2 * (GUIController.lvlInfoSize + GUIController.lvlInfoShift), row.anchoredPosition.y);
			// Tapping a row still passes through the favourite screen, so character 0 is chosen
			// and ToGameMenu sent before the chosen level starts.
			game.Run("tap LevelInfo2", "send FavoriteMenu SelectCharacter 0", "wait 2.1", "send FavoriteMenu ToGameMenu");
			Assert.Equal(levels[2].name + "(Clone)", GameController.Instance.currentLevel.name);
		}
	}

	[Fact]
	public void TheLoseScreenAddsAPetAndShowsATipThenAJoke()
	{
		using (Launch game = new Launch())
		{
			game.Play(0);
			Lose(game);
			string screen = game.Show();
			Assert.Contains("screen LoseMenu:", screen);
			Assert.Contains("TipsText: <color=#78d26f>TIPS:</color> HOLD", screen);
			// Each loss adds one pet, so the first loss leaves the count at 1, and the third at 3.
			Assert.Equal(1, PlayerInfo.Instance.currentFaforite.GetValue());
			Assert.True(game.Logged("[Analytics] LevelFail 1"));
			game.Restart();
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			Lose(game);
			game.Restart();
			Lose(game);
			// Round 3 has no level tip and 3 % PERIOD_TIPS is 0: a general tip.
			Assert.Contains("TipsText: <color=#78d26f>TIPS:</color> ", game.Show());
			Assert.Equal(3, PlayerInfo.Instance.currentFaforite.GetValue());
			// The newest pet joins the pile at the next showing.
			Assert.Equal(2, GUIController.Instance.loseMenu.favorites.Count(f => f.gameObject.activeSelf));
			game.Restart();
			Lose(game);
			// Round 4: neither a level tip nor a general one, so the joke.
			screen = game.Show();
			Assert.DoesNotContain("TipsText", screen);
			Assert.Contains("LoseLine2: ", screen);
			Assert.Contains("KittiesCounter: 3", screen);
		}
	}

	[Fact]
	public void SkipAppearsAfterEnoughRoundsOnALevelThatIsSkippedForMoney()
	{
		using (Launch game = new Launch())
		{
			// With sharing turned off for this level the skip button appears only from the fifth
			// loss on, as the loop checks round by round.
			GameController.Instance.lvlPrefabs[0].isSkipForShare = false;
			game.Play(0);
			for (int round = 1; round <= 5; round++)
			{
				Lose(game);
				Assert.Equal(round >= 5, GUIController.Instance.loseMenu.skipBtn.gameObject.activeSelf);
				game.Restart();
			}
		}
	}

	[Fact]
	public void FiftyTapsAndOneMoreResurrectThemAll()
	{
		using (Launch game = new Launch())
		{
			game.Play(0);
			Lose(game);
			game.Restart();
			Lose(game);
			// EndAnim finishes the lose screen's entrance so the pet can be tapped.
			game.Run("send LoseMenu EndAnim");
			for (int tap = 0; tap < 50; tap++)
				game.Run("tap EndKitty");
			// Two losses leave two pets; fifty taps do not yet clear them.
			Assert.Equal(2, PlayerInfo.Instance.currentFaforite.GetValue());
			// The fifty-first tap resurrects every pet, which brings the count back to 0 after the
			// one-second wait.
			game.Run("tap EndKitty", "wait 1");
			Assert.Equal(0, PlayerInfo.Instance.currentFaforite.GetValue());
			Assert.Contains("KittiesCounter: 0", game.Show());
			Assert.All(GUIController.Instance.loseMenu.favorites.Where(f => f.gameObject.activeSelf), f => Assert.True(f.isResurected));
		}
	}

	[Fact]
	public void AnInterstitialShowsOnceEveryPeriodPlusOneLossesFromTheSetLevel()
	{
		using (Launch game = new Launch())
		{
			// A start level of 2 keeps the interstitial away on this first loss; lowering it to 1
			// lets the counted losses below show one.
			GameController.Instance.commercialStart = 2;
			game.Play(0);
			Lose(game);
			Assert.False(game.Logged("[Ads] show interstitial"));
			GameController.Instance.commercialStart = 1;
			bool[] shown = new bool[5];
			for (int loss = 0; loss < 5; loss++)
			{
				int before = game.log.Count(line => line.Contains("[Ads] show interstitial"));
				game.Restart();
				Lose(game);
				// A loss counts as showing an interstitial when the number of matching log lines
				// grew during it.
				shown[loss] = game.log.Count(line => line.Contains("[Ads] show interstitial")) > before;
			}
			// Of five losses only the first and the fourth show one, three losses apart.
			Assert.Equal(new[] { true, false, false, true, false }, shown);
			Assert.True(game.Logged("[Analytics] AdStart rewarded=False Lose"));
		}
	}

	[Fact]
	public void SharingSkipsTheLevelOnlyWhenThePlayerWasAwayLongEnough()
	{
		using (Launch game = new Launch())
		{
			// A round count well below zero makes the skip button available on the very first
			// loss.
			PlayerInfo.Instance.roundToShowSkip = -20;
			game.Play(0);
			Lose(game);
			game.Run("send LoseMenu EndAnim", "tap SkipButton", "send ShareMenu EndAnim");
			Assert.Contains("screen ShareMenu:", game.Show());
			// Being away only 1 s after sharing counts as a failed share, so the level is not
			// skipped.
			game.Run("tap ShareButton", "pause 1", "resume");
			Assert.Contains("WrongPopUpCaption: SHARING FAILED", game.Show());
			Assert.Equal(0, PlayerInfo.Instance.lvl.GetValue());
			string png = Path.Combine(game.dataPath, "screen.png");
			// The saved screenshot begins with the PNG signature bytes, so a real image file was
			// written.
			Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, File.ReadAllBytes(png).Take(4).ToArray());
			Assert.True(game.Logged("android.intent.action.SEND"));
			// Being away 4.6 s counts as a share, which skips the level and moves the player to
			// level 1.
			game.Run("tap WrongPopUpOk", "tap ShareButton", "pause 4.6", "resume");
			Assert.Contains("WrongPopUpCaption: THANKS! LEVEL SKIPPED", game.Show());
			game.Run("tap WrongPopUpOk");
			Assert.Equal(1, PlayerInfo.Instance.lvl.GetValue());
			Assert.Contains("screen WinMenu:", game.Show());
		}
	}

	[Fact]
	public void TheScreenshotBlendsTheResizedWatermarkIntoTheTopRight()
	{
		using (Launch game = new Launch())
		{
			Texture2D shot = Object.FindObjectOfType<DataSender>().GetScreenshot();
			Color back = Camera.main.backgroundColor;
			// The watermark's light pixels are laid over the background at 85 percent: 0.85 + 0.15
			// times each background channel.
			Color mark = new Color(0.85f + back.r * 0.15f, 0.85f + back.g * 0.15f, 0.85f + back.b * 0.15f);
			// 128x64 scaled by min(720/128, 1280/64) / 2.75 is 261x130, placed at (459, 834).
			AssertColor(mark, shot.GetPixel(459, 834));
			// (459, 834) and (719, 963) are the mark's opposite corners, so it spans 261 by 130
			// pixels; one pixel left of it or above it is plain background.
			AssertColor(mark, shot.GetPixel(719, 963));
			AssertColor(back, shot.GetPixel(458, 834));
			AssertColor(back, shot.GetPixel(459, 964));
		}
	}

	static void AssertColor(Color expected, Color actual)
	{
		// Colours are compared to two decimal places per channel, which absorbs rounding from
		// blending and resizing.
		Assert.Equal(expected.r, actual.r, 2);
		Assert.Equal(expected.g, actual.g, 2);
		Assert.Equal(expected.b, actual.b, 2);
	}

	/// <summary>
	/// A check address on loopback that answers 204, for the store's network check.
	/// </summary>
	static HttpListener CheckServer()
	{
		// Binding to port 0 lets the system pick a free port; the listener is stopped again so the
		// HTTP server can take that port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string url = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port + "/";
		probe.Stop();
		HttpListener server = new HttpListener();
		server.Prefixes.Add(url);
		server.Start();
		// The background loop answers every request with 204 and no body for as long as the server
		// listens.
		Task.Run(async () =>
		{
			while (server.IsListening)
			{
				HttpListenerContext context = await server.GetContextAsync();
				context.Response.StatusCode = 204;
				context.Response.Close();
			}
		});
		// The game reads this variable to know which address to check the network against.
		Environment.SetEnvironmentVariable("GAME_NET_CHECK_URL", url);
		return server;
	}

	static void WaitForStore(Launch game)
	{
		// At most 200 rounds of a 10 ms sleep and 0.02 s of game time, ending early once the store
		// has asked for its product details.
		for (int i = 0; i < 200 && !game.Logged("[Billing] RetrieveProducDetails"); i++)
		{
			Thread.Sleep(10);
			game.Run("wait 0.02");
		}
		// The store is only reached after the network check has passed, so this confirms the
		// server was used.
		Assert.True(Assets.Scripts.Network.NetworkController.isNetworkVerified);
	}

	[Fact]
	public void PayingSkipsNothingWhileTheStoreAnswersUnpaidAndWinsWhenPaid()
	{
		using (HttpListener server = CheckServer())
		using (Launch game = new Launch())
		{
			WaitForStore(game);
			GameController.Instance.lvlPrefabs[0].isSkipForShare = false;
			PlayerInfo.Instance.roundToShowSkip = -20;
			game.Play(0);
			Lose(game);
			// Buying the skip goes through the store popup; while payments do not succeed the
			// purchase is logged as not paid and nothing changes.
			game.Run("send LoseMenu EndAnim", "tap SkipButton", "tap SkipForMoneyPopUpOk");
			Assert.True(game.Logged("[Billing] Purchase purchaseskip: not paid"));
			Assert.Equal(GameController.GameState.Lose, GameController.Instance.gameState);
			Assert.Equal(0, PlayerInfo.Instance.lvl.GetValue());
			// From here the store reports payments as paid, so the same taps complete the purchase
			// and win the level.
			AndroidInAppPurchaseManager.TestPaymentsSucceed = true;
			game.Run("tap SkipButton", "tap SkipForMoneyPopUpOk", "wait 0.1");
			Assert.True(game.Logged("[Analytics] IAPTransaction"));
			Assert.Equal(1, PlayerInfo.Instance.lvl.GetValue());
			Assert.Contains("screen WinMenu:", game.Show());
		}
		// Cleared after the server is disposed so later launches do not check against an address
		// nobody answers.
		Environment.SetEnvironmentVariable("GAME_NET_CHECK_URL", null);
	}

	[Fact]
	public void StoreProductsAreParsedWithTheirNameAndCurrencySymbol()
	{
		using (HttpListener server = CheckServer())
		using (Launch game = new Launch())
		{
			// Two extra products: one with a price text in euros and a suffix in parentheses, one
			// with only a currency code.
			AndroidInAppPurchaseManager.Client.Inventory.Products.Add(new GoogleProductTemplate { SKU = "euro", Title = "Skip (The App)", LocalizedPrice = "1,99 €", PriceAmountMicros = 1990000 });
			AndroidInAppPurchaseManager.Client.Inventory.Products.Add(new GoogleProductTemplate { SKU = "pound", Title = "Pound", PriceCurrencyCode = "GBP", PriceAmountMicros = 500000 });
			WaitForStore(game);
			object store = typeof(InAppController).GetField("mInAppServerCommunication", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
			InAppProduct[] products = ((InAppServerCommunication)store).inAppProducts;
			// The suffix in parentheses is dropped from the title, so "Skip (The App)" becomes
			// "Skip".
			Assert.Equal(new[] { "purchaseskip", "Skip", "Pound" }, products.Select(p => p.name));
			// The symbol comes from the price text for the euro product and from the currency code
			// for the pound one.
			Assert.Equal(new[] { "$", "€", "£" }, products.Select(p => p.currencySymbol));
			Assert.Equal(0.99f, products[0].price, 3);
			Assert.All(products, p => Assert.Equal(InAppProduct.InAppType.LevelSkip, p.inAppType));
		}
		Environment.SetEnvironmentVariable("GAME_NET_CHECK_URL", null);
	}

	[Fact]
	public void TheWinScreenCountsLostPetsWithPluralsAndNextPlaysTheNextLevel()
	{
		using (Launch game = new Launch())
		{
			game.Play(0);
			Lose(game);
			game.Restart();
			Win(game);
			string screen = game.Show();
			Assert.Contains("screen WinMenu:", screen);
			Assert.Contains("LevelCompleteText: LEVEL 1 COMPLETE", screen);
			// With one pet lost the count is followed by a word whose last letter is not S, so the
			// singular is used.
			Assert.Matches("KittiesText: [^\n]*\\b1 [A-Z]+[^S\\s]\\b", screen);
			Assert.True(GUIController.Instance.winBadKarmaMenu.BadKarmaHolder.activeSelf);
			Assert.Contains("KarmaLine0:", screen);
			// Bad karma shows the karma lines and not the clean text; the rate button stays hidden
			// on the first level.
			Assert.DoesNotContain("CleanText:", screen);
			Assert.False(GUIController.Instance.winBadKarmaMenu.rateBtn.gameObject.activeSelf);
			Assert.True(game.Logged("[Analytics] LevelComplete 1"));
			game.Run("send WinMenu EndAnim", "tap NextButton", "wait 0.1");
			Assert.Equal(GameController.GameState.Play, GameController.Instance.gameState);
			Assert.Equal(GameController.Instance.lvlPrefabs[1].name + "(Clone)", GameController.Instance.currentLevel.name);
		}
	}

	[Fact]
	public void KarmaLinesFillFromTheBottomAndPluralsFollowTheCount()
	{
		using (Launch game = new Launch())
		{
			WinBadKarmaMenu win = GUIController.Instance.winBadKarmaMenu;
			// A single karma text and a single killed text make the lines and the count easy to
			// check.
			win.karmaStrings = new[] { "KARMA_3" };
			win.dieToMutchStrings = new[] { "WIN_KILLED_1" };
			game.Play(0);
			// Three pets lost before the win give the plural "3 PETS" and three pets on the win
			// screen.
			PlayerInfo.Instance.currentFaforite = 3;
			Win(game);
			string[] lines = LocalizationController.Instance.GetStr("KARMA_3").Split('\n');
			// Lines are filled from the bottom: the text's last line goes into the first karma
			// line and its first line into the last.
			Assert.Equal(lines[lines.Length - 1], win.karmaLines[0].text);
			Assert.Equal(lines[0], win.karmaLines[lines.Length - 1].text);
			Assert.Equal("YOU LOST 3 PETS", win.kittiesText.text);
			Assert.Equal(3, win.favorites.Count(f => f.gameObject.activeSelf));
		}
	}

	[Fact]
	public void RatingCountsOnlyWhenThePlayerWasAwayOverThreeSeconds()
	{
		using (Launch game = new Launch())
		{
			game.Play(0);
			// Setting the level to 3 is what lets the rate button appear on this win.
			PlayerInfo.Instance.lvl = 3;
			Win(game);
			game.Run("send WinMenu EndAnim");
			Assert.True(GUIController.Instance.winBadKarmaMenu.rateBtn.gameObject.activeSelf);
			// Being away only 1 s after opening the store page does not count as a rating and
			// brings up the popup instead.
			game.Run("tap WinRateButton", "pause 1", "resume");
			Assert.True(game.Logged("market://details?id="));
			Assert.Contains("screen WrongPopUp:", game.Show());
			Assert.False(PlayerInfo.Instance.isRate);
			// Being away 3.2 s counts, marks the game as rated and disables the rate button.
			game.Run("tap WrongPopUpOk", "tap WinRateButton", "pause 3.2", "resume");
			Assert.True(PlayerInfo.Instance.isRate);
			Assert.False(GUIController.Instance.winBadKarmaMenu.rateBtn.interactable);
		}
	}

	static void WinWithBadKarma(Launch game)
	{
		game.Play(0);
		Lose(game);
		game.Restart();
		Lose(game);
		game.Restart();
		Win(game);
		// Two losses before the win leave two pets, so the karma is bad and the clear button opens
		// the karma popup.
		game.Run("send WinMenu EndAnim", "tap ClearKarmaButton");
		Assert.Contains("screen KarmaPopUp:", game.Show());
	}

	[Fact]
	public void ARewardedVideoClearsKarmaAndThePetsComeBackOneByOne()
	{
		using (Launch game = new Launch())
		{
			WinWithBadKarma(game);
			// Cancelling the popup leaves both pets lost.
			game.Run("tap KarmaPopUpCancel");
			Assert.Equal(2, PlayerInfo.Instance.currentFaforite.GetValue());
			game.Run("tap ClearKarmaButton", "tap KarmaPopUpVideo", "wait 0.1");
			Assert.True(game.Logged("[Ads] show rewarded video"));
			Assert.Equal(0, PlayerInfo.Instance.currentFaforite.GetValue());
			WinBadKarmaMenu win = GUIController.Instance.winBadKarmaMenu;
			Assert.True(win.GoodKarmaHolder.activeSelf);
			string screen = game.Show();
			Assert.Contains("CleanText:", screen);
			Assert.DoesNotContain("KarmaLine", screen);
			// Pets come back one at a time: one at once, the second within the next 0.3 s.
			Assert.Equal(1, win.favorites.Count(f => f.isResurected));
			game.Run("wait 0.3");
			Assert.Equal(2, win.favorites.Count(f => f.isResurected));
		}
	}

	[Fact]
	public void SharingClearsKarmaWhenThePlayerWasAwayOverThreeSeconds()
	{
		using (Launch game = new Launch())
		{
			WinWithBadKarma(game);
			// Sharing from the karma popup writes the screenshot and sends it with a text extra.
			game.Run("tap KarmaPopUpShare", "wait 0.6");
			Assert.True(File.Exists(Path.Combine(game.dataPath, "screen.png")));
			Assert.True(game.Logged("android.intent.extra.TEXT"));
			// Being away 3.2 s counts as a share, which clears the pets and shows the good karma
			// view.
			game.Run("pause 3.2", "resume", "wait 0.1");
			Assert.Equal(0, PlayerInfo.Instance.currentFaforite.GetValue());
			Assert.True(GUIController.Instance.winBadKarmaMenu.GoodKarmaHolder.activeSelf);
		}
	}

	[Fact]
	public void FinishingTheLastLevelShowsStatisticsThenRateAndShareLeadBackToTheFirstLevel()
	{
		using (Launch game = new Launch())
		{
			int last = GameController.Instance.lvlPrefabs.Length - 1;
			PlayerInfo.Instance.lvl = last;
			game.Play(last);
			PlayerInfo.Instance.totalStatistic.lvlStats[0].isPlayed = true;
			// 65 seconds on level 0 makes it the hardest and is shown as minutes and seconds,
			// 1:05.
			PlayerInfo.Instance.totalStatistic.lvlStats[0].time = 65f;
			PlayerInfo.Instance.totalStatistic.lvlStats[1].isPlayed = true;
			PlayerInfo.Instance.totalStatistic.lvlStats[1].time = 10f;
			// Skipping the last level counts as finishing it, which leads to the completion
			// screen.
			GUIController.Instance.loseMenu.OnSkipPressFake();
			game.Run("wait 0.1");
			string screen = game.Show();
			Assert.Contains("screen ComplitedMenu:", screen);
			Assert.Contains("HardestLevel: 0", screen);
			Assert.Contains("HardestLevelTime: 1:05", screen);
			// The simplest level is the last one when this round recorded it as played, otherwise
			// level 1 with its 10 seconds.
			Assert.Contains("SimplestLevel: " + (PlayerInfo.Instance.totalStatistic.lvlStats[last].isPlayed ? last : 1), screen);
			Assert.True(game.Logged("[Analytics] GameOver"));
			// Rating and sharing from the completion screen end on the main menu with the level
			// and favourite reset to the start.
			game.Run("send ComplitedMenu EndAnim", "tap CompletedRateButton", "tap CompletedShareButton", "wait 1.6");
			Assert.Contains("screen MainMenu:", game.Show());
			Assert.Equal(0, PlayerInfo.Instance.lvl.GetValue());
			Assert.Equal(SelectFavorite.Favorite.FAVORITE_NONE, PlayerInfo.Instance.favorite);
		}
	}

	[Fact]
	public void StatisticsOfEveryLevelAreSavedAndRestored()
	{
		string dataPath;
		using (Launch first = new Launch())
		{
			dataPath = first.dataPath;
			first.Play(0);
			Lose(first);
			first.Restart();
			Lose(first);
			// The first launch is paused before it closes; the second reads the same data folder.
			first.Run("pause");
		}
		using (Launch second = new Launch(dataPath))
		{
			PlayerInfo.TotalStatistic stats = PlayerInfo.Instance.totalStatistic;
			// Two losses on level 0 give two kills and two rounds, and level 1 is still unplayed.
			Assert.Equal(2, stats.totalKill.GetValue());
			Assert.Equal(2, stats.lvlStats[0].rounds.GetValue());
			Assert.True(stats.lvlStats[0].isPlayed);
			Assert.InRange(stats.lvlStats[0].time.GetValue(), 0.1f, 3f);
			Assert.False(stats.lvlStats[1].isPlayed);
		}
	}

	[Fact]
	public void RestoreShowsTheStoresAnswer()
	{
		using (Launch game = new Launch())
		{
			game.Run("tap RestoreButton");
			Assert.Contains("WrongPopUpCaption: NOTHING TO RESTORE", game.Show());
		}
	}

	[Fact]
	public void SigningInIsRememberedAndRepeatedAtTheNextLaunch()
	{
		string dataPath;
		using (Launch first = new Launch())
		{
			dataPath = first.dataPath;
			// A failed sign-in leaves the player unauthenticated; the second tap then succeeds.
			GPGManager.TestSignInFails = true;
			first.Run("tap SignInButton");
			Assert.False(GUIController.Instance.Authenticated);
			GPGManager.TestSignInFails = false;
			first.Run("tap SignInButton");
			Assert.True(GUIController.Instance.Authenticated);
			first.Run("pause");
		}
		using (Launch second = new Launch(dataPath))
		{
			// The next launch signs in again by itself because the first one remembered the
			// success.
			Assert.True(GUIController.Instance.Authenticated);
			Assert.True(second.Logged("[SignIn] authenticate: signed in"));
		}
	}

	[Fact]
	public void ALikeCountsAfterSevenSecondsAwayAndHidesTheButton()
	{
		using (Launch game = new Launch())
		{
			// Coming back after 1 s does not count as a like, so the button stays.
			game.Run("tap LikeButton", "pause 1", "resume");
			Assert.True(game.Logged("facebook.com"));
			Assert.True(GUIController.Instance.mainMenu.transform.Find("LikeButton").gameObject.activeSelf);
			// After 7.1 s away the like counts: the button hides and the stored flag becomes 1.
			game.Run("tap LikeButton", "pause 7.1", "resume");
			Assert.False(GUIController.Instance.mainMenu.transform.Find("LikeButton").gameObject.activeSelf);
			Assert.Equal(1, SPlayerPrefs.GetInt("FaceBookLiked"));
		}
	}

	[Fact]
	public void RemindersUseTheLocalizedTextsWithTheLostPetsAndThePluginCanScheduleAndClear()
	{
		string dataPath;
		using (Launch first = new Launch())
		{
			dataPath = first.dataPath;
			// Six lost pets are saved so the next launch can put that count into its reminders.
			PlayerInfo.Instance.currentFaforite = 6;
			PlayerInfo.Instance.Serrialize();
			first.Run("pause");
		}
		using (Launch second = new Launch(dataPath))
		{
			LocalizationController texts = LocalizationController.Instance;
			string[] known = { texts.GetStr("SHORT_STR_1"), texts.GetStr("SHORT_STR_2{K}"), texts.GetStr("SHORT_STR_3"), texts.GetStr("LONG_STR_1{K}"), texts.GetStr("LONG_STR_2") };
			Assert.Equal(5, AndroidNotificationManager.Instance.Scheduled.Count);
			// Each scheduled text is one of the five known ones with its count placeholder
			// replaced by 6.
			Assert.All(AndroidNotificationManager.Instance.Scheduled, n => Assert.Contains(n.message, known.Select(k => k.Replace("{0}", "6"))));
			// Reminders come after 1, 3, 7, 14 and 60 days, given in seconds.
			Assert.Equal(new[] { 86400, 259200, 604800, 1209600, 5184000 }, AndroidNotificationManager.Instance.Scheduled.Select(n => n.seconds));
			// Scheduling and clearing by hand both reach the plugin, as their log lines show.
			Notification.Instance.MakeNotification("n", "title", "label", 1000, 3);
			Notification.Instance.ClearNotification();
			Assert.True(second.Logged("SheduleNotification"));
			Assert.True(second.Logged("ClearNotification"));
		}
	}

	[Fact]
	public void TextsAreLocalizedAndTintedInTheSkinColours()
	{
		using (Launch game = new Launch())
		{
			Transform menu = GUIController.Instance.mainMenu.transform;
			Text title = menu.Find("MenuTitle").GetComponent<Text>();
			Assert.Equal("DON'T PLAY THIS GAME", title.text);
			Assert.Equal(PlayerInfo.Instance.whiteColor, title.color);
			Assert.Equal(PlayerInfo.Instance.blackColor, menu.Find("MenuBack").GetComponent<Image>().color);
			// An unknown key comes back unchanged.
			Assert.Equal("UNKNOWN_KEY", LocalizationController.Instance.GetStr("UNKNOWN_KEY"));
			PlayerInfo.Instance.favorite = SelectFavorite.Favorite.FAVORITE_GRANDMA;
			// The "{*}" tag is resolved to the current favourite's tag, which for the grandma is
			// "{G}".
			Assert.Equal(LocalizationController.Instance.GetStr("TWITTER_TEXT_ID{G}"), LocalizationController.Instance.GetStr("TWITTER_TEXT_ID{*}"));
		}
	}
}
