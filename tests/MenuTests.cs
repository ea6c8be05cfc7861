/*
 * Starts the main menu, taps play and checks that the bait shop loads showing zero coins.
 */
using UnityEngine;
using Xunit;

public class MenuTests : Play
{
	[Fact]
	public void PlayLoadsTheBaitShop()
	{
		Start("MainMenu");
		Tap("PlayButtonScript");
		Wait(0.1f);
		Assert.Equal("BaitShop", Engine.sceneName);
		Assert.Equal("0 Coins", Text("CoinsText"));
	}
}
