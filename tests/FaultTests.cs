using Xunit;

namespace Tests
{
	/// <summary>
	/// The first commit's faults that gave wrong results, each through the host.
	/// </summary>
	public class FaultTests
	{
		[Fact]
		public void ADropFarFromEveryTileDoesNotGoWhereAnEarlierDropWent()
		{
			var host = new Host().Game("{}", "dragon 0", "dragon 1", "egg 2 5", "empty");
			// Dragon 0 is swapped onto tile 1 and back by dragon 1, then dropped by a locked tile.
			var screens = host.Run("drag 0 1", "drag 0 1", "drag 0 10");
			Assert.Contains("tile 0: dragon 0\ntile 1: dragon 1", screens[2]);
			Assert.Contains("tile 0: empty\ntile 1: dragon 1\ntile 2: egg 2 health 5/24\ntile 3: dragon 0", screens[3]);
		}

		[Fact]
		public void ARestartDrawsTheBarAtTheSavedProgress()
		{
			var screen = new Host().Game("{\"_experience\":36}", "empty").Run()[0];
			Assert.Contains("experience bar: 0.49", screen);
		}
	}
}
