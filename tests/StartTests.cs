/*
 * Checks that starting the game with the default served replies logs in as the guest and loads
 * that user's starting gold and cash.
 */
using UnityEngine;
using Xunit;

public class StartTests
{
	[Fact]
	public void TitleLogsInAsGuestAndFillsGameData()
	{
		Play.Serve();
		Play.StartGame();

		Assert.Equal(1, Global.Instance._GameData._userId);
		Assert.Equal("Guest", Global.Instance._GameData._userName);
		Assert.Equal(10000, Global.Instance._GameData._gold);
		Assert.Equal(100, Global.Instance._GameData._cash);
	}
}
