/*
 * Checks that AppSettings survives a trip through a file and that GameStatus.GetStatus builds its
 * players from the settings. The round trip sets values of several types, saves them, restores the
 * defaults and loads the file back. It then loads a missing file and a file with one key to show
 * what Load keeps.
 */
using System.Collections.Generic;
using System.IO;
using Overload2020.Helpers;
using Overload2020.Logic;
using Overload2020.Model;
using Xunit;

// AppSettings is one static store: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Overload2020.Tests
{
	public class SettingsTests
	{
		[Fact]
		public void SaveThenLoadBringsBackEachType()
		{
			// A fresh temporary file, deleted again after each load.
			var path = Path.GetTempFileName();
			AppSettings.SetDefaults();
			AppSettings.Set("BoardX", 9);
			AppSettings.Set("Sound", false);
			AppSettings.Set("GemSet", "shiny");
			AppSettings.Set("Players", new List<string> { "Ann|Human", "Bob|MM2", "Cid|Corner" });
			AppSettings.Save(path);

			// Restoring the defaults before the load makes the asserts below prove that the file,
			// not the store, brought the values back.
			AppSettings.SetDefaults();
			Assert.True(AppSettings.Load(path));
			File.Delete(path);

			Assert.Equal(9, AppSettings.iGet("BoardX"));
			Assert.False(AppSettings.bGet("Sound"));
			Assert.Equal("shiny", AppSettings.Get("GemSet"));
			Assert.Equal(new List<string> { "Ann|Human", "Bob|MM2", "Cid|Corner" }, AppSettings.Get<List<string>>("Players"));

			// The file was deleted above, so Load reports false and the values loaded earlier
			// stay.
			Assert.False(AppSettings.Load(path));
			Assert.Equal(9, AppSettings.iGet("BoardX"));

			// Keys the file lacks keep their value.
			File.WriteAllText(path, "<settings><BoardY>4</BoardY></settings>");
			Assert.True(AppSettings.Load(path));
			File.Delete(path);
			Assert.Equal(4, AppSettings.iGet("BoardY"));
			Assert.Equal(9, AppSettings.iGet("BoardX"));
		}

		[Fact]
		public void GetStatusBuildsPlayersFromSettings()
		{
			AppSettings.SetDefaults();
			AppSettings.Set("Players", new List<string> { "Ann|Human", "Bob|Human" });
			AppSettings.Set("CountdownSeconds", 7);
			AppSettings.Set("BoardX", 4);
			AppSettings.Set("BoardY", 5);
			var ui = new RecordingUi();

			// Each "Name|Algorithm" entry becomes a player whose Id is its index; the countdown
			// and the board size come from the settings made above.
			var status = GameStatus.GetStatus(ui);

			Assert.Equal(new[] { "Ann", "Bob" }, status.Players.ConvertAll(p => p.Name));
			Assert.Equal(new[] { "Human", "Human" }, status.Players.ConvertAll(p => p.Algorithm));
			Assert.Equal(new[] { 0, 1 }, status.Players.ConvertAll(p => p.Id));
			// The human player is handed the same ui that was passed to GetStatus.
			Assert.Same(ui, ((HumanPlayer)status.Players[1]).Ui);
			Assert.Equal(7, status.Players[0].CountdownMax);
			// A new player's countdown starts full, at its maximum.
			Assert.Equal(7, status.Players[0].CountdownValue);
			Assert.Equal(4, status.Board.X);
			Assert.Equal(5, status.Board.Y);
		}
	}
}
