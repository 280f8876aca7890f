using UnityEngine;
using Xunit;

public class SmokeTests : SceneTest
{
	[Fact]
	public void WindWindBlowHoldsGust ()
	{
		GameObject wind = Make ("Wind", 10);
		var wb = Add<Wind_WindBlow> (wind);
		Host.Frame ();
		Assert.Equal (0f, wb.curPower);
	}
}
