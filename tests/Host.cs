using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
	/// <summary>
	/// Runs the built host with typed commands over a save folder of its own and gives what it
	/// printed.
	/// </summary>
	public class Host
	{
		public readonly string saveFolder = Directory.CreateTempSubdirectory("save").FullName;

		public const string TutorialDone = "{\"_tutorialProgress\":5}";

		public Host Save(string data, string json)
		{
			File.WriteAllText(Path.Combine(saveFolder, data + ".json"), json);
			return this;
		}

		/// <summary>
		/// A save past the tutorial: tiles as "egg K H" / "dragon K" / "empty", and UI.Data's json.
		/// </summary>
		public Host Game(string ui, params string[] tiles)
		{
			Save("TutorialManager+Data", TutorialDone);
			Save("DI.UI+Data", ui);
			return Save("DI.Island+Data", "{\"groundDatas\":[" + string.Join(",", tiles.Select(Tile)) + "]}");
		}

		private static string Tile(string tile)
		{
			var words = tile.Split(' ');
			if (words[0] == "empty") return "{\"itemId\":-1}";
			return "{\"itemId\":" + words[1] + ",\"itemType\":" + (words[0] == "egg" ? 0 : 1) + (words.Length > 2 ? ",\"currentHealth\":" + words[2] : "") + "}";
		}

		/// <summary>
		/// Seconds since 0001-01-01, as the game keeps its times, minutes ago.
		/// </summary>
		public static string MinutesAgo(double minutes)
		{
			return "{\"seconds\":" + (DateTime.Now.AddMinutes(-minutes) - DateTime.MinValue).TotalSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "}";
		}

		private Process process;

		/// <summary>
		/// Starts the host and gives its first screen.
		/// </summary>
		public string Start()
		{
			var start = new ProcessStartInfo("dotnet", Path.Combine(AppContext.BaseDirectory, "Host.dll"))
			{
				RedirectStandardInput = true,
				RedirectStandardOutput = true,
				UseShellExecute = false
			};
			start.Environment["UNITY_PERSISTENT_DATA_PATH"] = saveFolder;
			process = Process.Start(start);
			return ReadScreen();
		}

		/// <summary>
		/// Types a command and gives what it printed, down to the screen's last line.
		/// </summary>
		public string Send(string command)
		{
			process.StandardInput.WriteLine(command);
			return ReadScreen();
		}

		private string ReadScreen()
		{
			var screen = new StringBuilder();
			string line;
			do
			{
				line = process.StandardOutput.ReadLine();
				Assert.NotNull(line);
				Assert.DoesNotContain("[error]", line);
				screen.Append(line).Append('\n');
			}
			while (!line.StartsWith("prestige: "));
			return screen.ToString();
		}

		/// <summary>
		/// Ends the input, as a player quitting, and waits for the host to save and stop.
		/// </summary>
		public void Quit()
		{
			process.StandardInput.Close();
			process.StandardOutput.ReadToEnd();
			process.WaitForExit();
		}

		/// <summary>
		/// The first screen, then the screen after each command; the host is quit after.
		/// </summary>
		public string[] Run(params string[] commands)
		{
			var screens = new[] { Start() }.Concat(commands.Select(Send)).ToArray();
			Quit();
			return screens;
		}

		/// <summary>
		/// Taps a tile until it shows a dragon.
		/// </summary>
		public string Hatch(int tile)
		{
			for (int taps = 0; taps < 20; taps++)
			{
				string screen = Send("tap " + tile);
				if (screen.Contains("tile " + tile + ": dragon")) return screen;
			}
			throw new Xunit.Sdk.XunitException("tile " + tile + " did not hatch in 20 taps");
		}

		public static int[] Damages(string output)
		{
			return Regex.Matches(output, @"^Damage: (\d+)$", RegexOptions.Multiline).Select(m => int.Parse(m.Groups[1].Value)).ToArray();
		}
	}
}
