/*
 * Each test builds a save folder through Host, starts the built host, types commands and checks
 * the text screens it prints. Screens come back as one string per command, so screens[0] is the
 * start screen and screens[n] follows the n-th command. Expected values are read from lines such
 * as "open: ...", which lists the shown panels, and "tile N: ..." for each tile.
 */
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// One test a job, each through the built host with typed commands, as a player plays.
	/// </summary>
	public class JobTests
	{
		/// <summary>
		/// An "open:" line with nothing after it means no panel is shown.
		/// </summary>
		private const string NoPopup = "open: \n";

		[Fact]
		public void StartsANewGame()
		{
			// With no save files in the folder, the host starts a fresh game.
			var screen = new Host().Run()[0];
			// Only the first digit of the countdown's seconds is checked, because a second or more
			// can pass before the screen is printed.
			Assert.Contains("Eggs: 100\nFreeEgg: 04:5", screen);
			Assert.Contains("Level: 1\n", screen);
			Assert.Contains("experience bar: 0.00, camera aspect: 0.60", screen);
			Assert.Contains("open: TutorialPanel, TutorialBuyEgg\n", screen);
			Assert.Contains("tutorial step: 0", screen);
			// A fresh island has tiles 0 to 3 open and tile 4 still locked.
			Assert.Contains("tile 3: empty\ntile 4: locked", screen);
		}

		[Fact]
		public void BuyingAnEggSpendsOneOnTheFirstEmptyTile()
		{
			// Tile 0 is taken, so the egg lands on tile 1 at the full health of kind 0.
			var screens = new Host().Game("{\"_eggs\":5}", "dragon 0", "empty", "empty", "empty").Run("click BuyEgg");
			Assert.Contains("Eggs: 4\n", screens[1]);
			Assert.Contains("tile 0: dragon 0\ntile 1: egg 0 health 8/8\ntile 2: empty", screens[1]);
		}

		[Fact]
		public void BuyingWithoutEggsOrRoomOpensItsPopup()
		{
			var screens = new Host().Game("{\"_eggs\":0}", "empty", "empty", "empty", "empty").Run("click BuyEgg", "click HideNoEgg");
			Assert.Contains("open: NoEgg\n", screens[1]);
			Assert.Contains("tile 0: empty", screens[1]);
			Assert.Contains(NoPopup, screens[2]);

			// Every tile is filled here, so the purchase is refused and the five eggs are kept.
			screens = new Host().Game("{\"_eggs\":5}", "dragon 0", "dragon 1", "egg 0 3", "egg 1 3").Run("click BuyEgg", "click HideNoSlot");
			Assert.Contains("open: NoSlot\n", screens[1]);
			Assert.Contains("Eggs: 5\n", screens[1]);
			Assert.Contains(NoPopup, screens[2]);
		}

		[Fact]
		public void TappingAnEggDamagesItUntilADragonHatches()
		{
			var host = new Host().Game("{}", "egg 0 8", "egg 1 1", "empty", "empty");
			host.Start();
			// The damage is random, so it is read from the printed "Damage:" line and the health
			// is checked against it.
			var screen = host.Send("tap 0");
			int damage = Host.Damages(screen).Single();
			Assert.Contains("tile 0: egg 0 health " + (8 - damage) + "/8", screen);
			// Waiting deals no damage, so damage comes only from taps.
			Assert.DoesNotContain("Damage: ", host.Send("wait 1"));

			screen = host.Hatch(0);
			// A hatch of kind 0 gives 10 experience, and 10/73 is about 0.137, shown as 0.14. Kind
			// 0 was hatched before, so no popup opens.
			Assert.Contains("experience bar: 0.14", screen);
			Assert.Contains(NoPopup, screen);

			// Kind 1 was never hatched before.
			screen = host.Send("tap 1");
			// With health 1, a single tap hatches it. The printed name counts kinds from one, so
			// kind 1 shows as "Dragon 2".
			Assert.Contains("tile 1: dragon 1", screen);
			Assert.Contains("Name: Dragon 2\n", screen);
			Assert.Contains("open: NewDragon\n", screen);
			Assert.Contains(NoPopup, host.Send("click HideNewDragon"));
			host.Quit();
		}

		[Fact]
		public void DraggingADragonSwapsMergesOrRemovesIt()
		{
			var screens = new Host().Game("{}", "dragon 0", "dragon 0", "egg 2 5", "dragon 1").Run("drag 3 2", "drag 0 1", "click HideNewEgg", "drag 2 prestige");
			// Dropping a dragon on an egg swaps the two tiles.
			Assert.Contains("tile 2: dragon 1\ntile 3: egg 2 health 5/24", screens[1]);

			Assert.Contains("while dragging: same kind on tiles [1], prestige shown", screens[2]);
			// Two dragons of kind 0 merge into an egg of kind 1 on the target tile, at full
			// health. The tile the drag started from is left empty.
			Assert.Contains("tile 0: empty\ntile 1: egg 1 health 16/16", screens[2]);
			Assert.Contains("Name: Egg 2\n", screens[2]);
			Assert.Contains("open: ShopNotification, NewEgg\n", screens[2]);
			Assert.Contains("experience bar: 0.14", screens[2]);
			Assert.Contains("prestige: hidden", screens[2]);

			// Dropping on prestige removes the dragon. It is kind 1, which the first swap moved to
			// tile 2.
			Assert.Contains("tile 2: empty", screens[4]);
		}

		[Fact]
		public void ExperiencePastTheRequirementRaisesTheLevelAndUnlocksLand()
		{
			// A hatch of kind 0 gives 5 + 5; level 1 needs more than 73.
			var screens = new Host().Game("{\"_experience\":63}", "egg 0 1", "egg 0 1", "empty", "empty").Run("tap 0", "tap 1", "click HideNewLane");
			Assert.Contains("Level: 1\n", screens[1]);
			Assert.Contains("experience bar: 1.00", screens[1]);
			Assert.Contains("tile 4: locked", screens[1]);

			Assert.Contains("Level: 2\n", screens[2]);
			Assert.Contains("experience bar: 0.09", screens[2]);
			Assert.Contains("tile 4: empty\ntile 5: locked", screens[2]);
			Assert.Contains("Name: Land 5\n", screens[2]);
			Assert.Contains("open: NewLand\n", screens[2]);
			Assert.Contains(NoPopup, screens[3]);
		}

		[Fact]
		public void SkillsUpgradeWithEggsAndRaiseTheDamage()
		{
			var host = new Host().Game("{\"_eggs\":10}", "egg 7 60", "empty", "empty", "empty");
			host.Start();
			// Damage 2 against defense 35: 1 + 2 - floor(0.7) = 3, spread to 2..4.
			Assert.InRange(Host.Damages(host.Send("tap 0")).Single(), 2, 4);
			var screen = host.Send("click OpenSkill");
			// With 10 eggs, the damage skill costs 10 and can be bought, but the critical skill
			// costs 20.
			Assert.Contains("SkillName: Damage\nSkillDescription: Stronger taps\nSkillDetail: Current level: Damage 2\nSkillNextLevel: Next level: Damage 7\nCost: 10\n", screen);
			Assert.Contains("SkillDetail: Current level: Critical chance 0%\nSkillNextLevel: Next level: Critical chance 10%\nCost: 20\n", screen);
			// The second upgrade button is locked because 20 is more than the 10 eggs held.
			Assert.Contains("UpgradeSkill, UpgradeSkill (locked)", screen);
			Assert.Contains("skill notification: on", screen);

			// Index 1 upgrades the damage skill, spending all 10 eggs. With 0 eggs nothing is
			// affordable, so the notification turns off.
			screen = host.Send("click UpgradeSkill 1");
			Assert.Contains("Eggs: 0\n", screen);
			Assert.Contains("Current level: Damage 7\nSkillNextLevel: Next level: Damage 12\nCost: 20\n", screen);
			Assert.Contains("skill notification: off", screen);
			host.Send("click CloseSkill");
			// Damage 7: 1 + 7 - floor(2.45) = 6, spread to 5..8.
			Assert.InRange(Host.Damages(host.Send("tap 0")).Single(), 5, 8);
			host.Quit();
		}

		[Fact]
		public void SkillsRefuseWhenTooFewEggsAndHideAtMaxLevel()
		{
			var host = new Host().Game("{\"_eggs\":40}", "empty", "empty").Save("DI.UpgradeManager+Data", "{\"dameLevel\":5,\"criticalLevel\":1}");
			var screens = host.Run("click OpenSkill", "click BuyEgg", "click UpgradeSkill 1", "click HideNoEgg");
			// At this level the damage skill prints no next level and its button is gone, leaving
			// one UpgradeSkill button.
			Assert.Contains("SkillDetail: Current level: Damage 27\nCost: 60\n", screens[1]);
			Assert.Contains("Cost: 40\n", screens[1]);
			Assert.Contains("CloseSkill, UpgradeSkill\n", screens[1]);

			// An egg bought while the list is open leaves too few for the critical skill.
			Assert.Contains("Eggs: 39\n", screens[3]);
			Assert.Contains("open: NoEgg, Skills\n", screens[3]);
			Assert.Contains("Current level: Critical chance 10%\n", screens[3]);
			Assert.Contains("open: Skills\n", screens[4]);
		}

		[Fact]
		public void FreeEggsCountDownAndComeWhileAway()
		{
			var screen = new Host().Game("{\"_eggs\":40,\"lastFreeEggTime\":" + Host.MinutesAgo(2.5) + "}", "empty").Run()[0];
			// With 2.5 minutes gone, the countdown shows between 02:00 and 02:29.
			Assert.Matches("FreeEgg: 02:[0-2][0-9]\n", screen);
			Assert.Contains("Eggs: 40\n", screen);

			// One interval: one egg, quietly, and the countdown starts again.
			screen = new Host().Game("{\"_eggs\":40,\"lastFreeEggTime\":" + Host.MinutesAgo(5.5) + "}", "empty").Run()[0];
			// The countdown restarts from a full interval and does not keep the leftover half
			// minute.
			Assert.Contains("Eggs: 41\nFreeEgg: 04:5", screen);
			Assert.Contains(NoPopup, screen);

			// Three intervals and a bit: the offline popup with 3.
			var screens = new Host().Game("{\"_eggs\":40,\"lastFreeEggTime\":" + Host.MinutesAgo(16) + "}", "empty").Run("click ClaimReward");
			Assert.Contains("OfflineReward: 3\n", screens[0]);
			Assert.Contains("open: OfflineEarning\n", screens[0]);
			Assert.Contains("Eggs: 43\nFreeEgg: 04:5", screens[1]);
			Assert.Contains(NoPopup, screens[1]);

			// Never more than maxOfflineEggs.
			Assert.Contains("OfflineReward: 10\n", new Host().Game("{\"lastFreeEggTime\":" + Host.MinutesAgo(120) + "}", "empty").Run()[0]);

			screens = new Host().Game("{\"_eggs\":40,\"lastFreeEggTime\":" + Host.MinutesAgo(16) + "}", "empty").Run("click ClaimDoubleReward");
			Assert.Contains("[ad] reward video", screens[1]);
			// Doubling after the reward video gives 40 + 2 × 3 = 46.
			Assert.Contains("Eggs: 46\n", screens[1]);
			Assert.Contains(NoPopup, screens[1]);
		}

		[Fact]
		public void TheTutorialLeadsThroughBuyTapBuyTapMerge()
		{
			var host = new Host();
			// The tutorial steps run buy, tap, buy, tap, merge, and each is checked by its panel
			// and step number.
			Assert.Contains("open: TutorialPanel, TutorialBuyEgg\n", host.Start());
			var screen = host.Send("click BuyEgg");
			Assert.Contains("open: TutorialPanel, TutorialTapEgg\n", screen);
			// BuyEgg is missing from the buttons during the tap step.
			Assert.Contains("buttons: OpenSkill, Share\n", screen);
			Assert.Contains("tutorial step: 1", screen);

			screen = host.Hatch(0);
			Assert.Contains("open: TutorialPanel, TutorialBuyEgg\n", screen);
			Assert.Contains("tutorial step: 2", screen);
			// Dragons cannot be picked up before step 4.
			Assert.Contains("tile 0: dragon 0\ntile 1: empty", host.Send("drag 0 1"));

			Assert.Contains("tutorial step: 3", host.Send("click BuyEgg"));
			screen = host.Hatch(1);
			// The merge panel only appears after a short wait following the second hatch.
			screen += host.Send("wait 1");
			Assert.Contains("open: TutorialPanel, TutorialMerge\n", screen);
			Assert.Contains("tutorial step: 4", screen);

			screen = host.Send("drag 0 1");
			Assert.Contains("tile 0: empty\ntile 1: egg 1 health 16/16", screen);
			Assert.Contains("open: ShopNotification, NewEgg\n", screen);
			// After the merge, BuyEgg returns and the tutorial ends at step 5.
			Assert.Contains("buttons: BuyEgg, OpenSkill, Share, HideNewEgg\n", screen);
			Assert.Contains("tutorial step: 5", screen);
			host.Quit();
		}

		[Fact]
		public void TheFifthNewDragonAsksForARating()
		{
			// Four new dragons are already counted, so this hatch is the fifth and the rating
			// panel follows it after a wait.
			var host = new Host().Game("{\"hatchesDragon\":4,\"hatchesEgg\":4}", "egg 5 1", "empty");
			var screens = host.Run("tap 0", "wait 1", "click DoRating", "click HideNewDragon");
			Assert.Contains("open: NewDragon\n", screens[1]);
			Assert.Contains("open: NewDragon, Rating\n", screens[2]);
			// Rating opens the store page, and no ad is shown along the way.
			Assert.Contains("[url] https://play.google.com/store/apps/details?id=com.zalvalix.dragonmerge", screens[3]);
			Assert.Contains("open: NewDragon\n", screens[3]);
			Assert.DoesNotContain("[ad]", string.Concat(screens));

			// Closing the rating panel opens no page.
			screens = new Host().Game("{\"hatchesDragon\":4}", "egg 5 1", "empty").Run("tap 0", "wait 1", "click DoCloseRating");
			Assert.DoesNotContain("[url]", screens[3]);
			Assert.Contains("open: NewDragon\n", screens[3]);
		}

		[Fact]
		public void GoingToTheBackgroundSchedulesOneReminder()
		{
			var screens = new Host().Game("{}", "empty").Run("pause", "resume");
			// Going to the background cancels any earlier reminders and schedules one. Resuming
			// then cancels that one.
			Assert.Contains("[notification] cancelled 0\n[notification] scheduled in 50 min: Your dragons miss you - Free eggs are waiting on your island.", screens[1]);
			Assert.Contains("[notification] cancelled 1", screens[2]);
		}

		[Fact]
		public void ProgressIsSavedOnPauseAndQuitAndRestored()
		{
			// Buying spends 1 of 100 eggs, so the save written on pause holds 99. The upgrade
			// after the pause costs 10, and quitting saves 89.
			var host = new Host();
			host.Start();
			host.Send("click BuyEgg");
			host.Send("tap 0");
			host.Send("click OpenSkill");
			host.Send("pause");
			Assert.Contains("\"_eggs\":99", File.ReadAllText(Path.Combine(host.saveFolder, "DI.UI+Data.json")));
			host.Send("click UpgradeSkill 1");
			host.Quit();

			// The same Host reuses its save folder, so this run restores the earlier game.
			var screens = host.Run("click OpenSkill");
			Assert.Contains("Eggs: 89\n", screens[0]);
			// Only the one earlier tap hit this egg, so its health is 8 less a damage between 2
			// and 6.
			Assert.Matches("tile 0: egg 0 health [2-6]/8\n", screens[0]);
			Assert.Contains("open: TutorialPanel, TutorialTapEgg\n", screens[0]);
			Assert.Contains("tutorial step: 1", screens[0]);
			Assert.Contains("Current level: Damage 7\n", screens[1]);
		}

		[Fact]
		public void InterstitialsFollowNewThingsPastTheFifth()
		{
			// Level 6 needs more than 1010; a hatch of kind 6 gives 5 + 35.
			var host = new Host().Game("{\"hatchesDragon\":5,\"hatchesEgg\":5,\"_level\":6,\"_experience\":1000}", "egg 6 1", "dragon 5", "dragon 5", "empty");
			var screens = host.Run("tap 0", "click HideNewDragon", "click HideNewLane", "drag 1 2");
			Assert.Contains("[ad] interstitial", screens[1]);
			Assert.Contains("open: NewDragon\n", screens[1]);
			Assert.Contains("[ad] interstitial", screens[2]);
			Assert.Contains("open: NewLand\n", screens[2]);
			// Closing the land popup shows no ad.
			Assert.DoesNotContain("[ad]", screens[3]);
			Assert.Contains("[ad] interstitial", screens[4]);
			// Merging two kind 5 dragons makes a new kind 6 egg, which brings another
			// interstitial.
			Assert.Contains("open: ShopNotification, NewEgg\n", screens[4]);
		}

		[Fact]
		public void ShareSharesTheStorePage()
		{
			var screens = new Host().Run("click Share");
			Assert.Contains("[share] https://play.google.com/store/apps/details?id=com.zalvalix.dragonmerge\n", screens[1]);
		}
	}
}
