/*
 * These tests create game objects and data directly and check the formulas and tutorial rules
 * without starting the host.
 */
using System;
using System.IO;
using DI;
using UnityEngine;
using ZALVALIX;
using Xunit;

namespace Tests
{
	/// <summary>
	/// The rules the jobs rest on, called directly on the first commit's classes.
	/// </summary>
	public class RuleTests
	{
		/// <summary>
		/// Saves go to a fresh temporary folder, set once before any test in this class runs.
		/// </summary>
		static RuleTests()
		{
			Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Directory.CreateTempSubdirectory("rules").FullName);
		}

		[Fact]
		public void ExperienceRequiredGrowsWithTheLevel()
		{
			var data = new UI.Data();
			Assert.Equal(73, data.ExpRequire);
			data.level = 5;
			Assert.Equal(860, data.ExpRequire);
			data.level = 10;
			Assert.Equal(8010, data.ExpRequire);
		}

		[Fact]
		public void TileDataIsEqualByKindAndTypeAlone()
		{
			Assert.True(new Ground.Data(2, ItemType.Egg, 5) == new Ground.Data(2, ItemType.Egg, 9));
			Assert.True(new Ground.Data(2, ItemType.Egg) != new Ground.Data(2, ItemType.Dragon));
			Assert.True(new Ground.Data(2, ItemType.Dragon) != new Ground.Data(3, ItemType.Dragon));
			Assert.Equal(0, new Ground.Data(2, ItemType.Dragon, 5).currentHealth);
			// The default tile has item id -1 and holds an egg type.
			Assert.True(Ground.Data.Default == new Ground.Data(-1, ItemType.Egg));
		}

		[Fact]
		public void ASkillCostsMoreEachLevel()
		{
			var manager = new GameObject("Upgrades").AddComponent<UpgradeManager>();
			int level = 2;
			var skill = new UpgradeManager.SkillData { startCost = 50, level = () => level };
			// With start cost 50 at level 2, the cost comes to 150.
			Assert.Equal(150, skill.Cost);
			manager.costIncreasePerLevel = 0.25f;
			level = 3;
			// 50 + floor(37.5)
			Assert.Equal(87, skill.Cost);
		}

		[Fact]
		public void TheTutorialShowsTheBuyButtonAndHoldsDragonsByStep()
		{
			var holder = new GameObject("Tutorial");
			holder.SetActive(false);
			var tutorial = holder.AddComponent<TutorialManager>();
			var dragon = new GameObject("Dragon").AddComponent<Dragon>();
			// Each tutorial step is set on the shared saved instance that both components read.
			// The tutorial shows the buy button except at steps 0 and 2, and dragons stay held
			// until step 4.
			for (int step = 0; step <= 5; step++)
			{
				Serializable<TutorialManager.Data>.instance.tutorialProgress = step;
				Assert.Equal(step != 0 && step != 2, tutorial.IsTutorialProgress);
				Assert.Equal(step < 4, dragon.IsTutorialProgress);
			}
		}
	}
}
