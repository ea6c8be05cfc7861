using System.Linq;
using UnityEngine;
using Xunit;

public class RoundTests : RoundPlay
{
	[Fact]
	public void AnArrowKillsTheFishItMeets()
	{
		Start("Beginner");
		Wait(2);
		GameObject fish = Spawn("Prefabs/Fish/SilverKarpPrefab", -8, 1.3f);
		Shoot(fish.transform.position + new Vector3(0, 0.8f, 0));
		Assert.Single(Arrows());
		Wait(1);
		Assert.Equal(1, GameControllerScript.Instance.iFishKilledCount);
		Assert.True(GameControllerScript.Instance.iCoinsEarned > 0);
	}
}
