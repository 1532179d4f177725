using System;
using System.Collections.Generic;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators.SOLMEREN123;
using Xunit;

public class TrendPanelTests
{
	// Adds 1-minute bars, each at one price, moving in straight legs of the given minutes from the
	// first point, which is the last bar's price when there is one, through each next one.
	private static List<Bar> Walk(List<Bar> bars, int minutes, params double[] points)
	{
		DateTime time = bars.Count == 0 ? new DateTime(2026, 1, 5) : bars[bars.Count - 1].Time;
		if (bars.Count == 0)
			bars.Add(new Bar(time, points[0], points[0], points[0], points[0]));
		for (int leg = 1; leg < points.Length; leg++)
			for (int step = 1; step <= minutes; step++)
			{
				double price = points[leg - 1] + (points[leg] - points[leg - 1]) * step / minutes;
				bars.Add(new Bar(time = time.AddMinutes(1), price, price, price, price));
			}
		return bars;
	}

	private static bool Flag(List<Bar> bars, int minutes, bool flag = false, int swingSize = 5)
	{
		SOLMEREN12siDayTrendPanel panel = new SOLMEREN12siDayTrendPanel { Input = bars, SwingSize = swingSize };
		panel.CallSwingBar(minutes, ref flag);
		return flag;
	}

	[Fact]
	public void UpwardSwingsSetTheFlagAndDownwardSwingsClearIt()
	{
		Assert.True(Flag(Walk(new List<Bar>(), 10, 100, 110, 105, 115), 1));
		Assert.False(Flag(Walk(new List<Bar>(), 10, 120, 110, 115, 105), 1, true));
	}

	[Fact]
	public void BarsTooFewForASwingClearAFlagThatWasSet()
	{
		Assert.False(Flag(Walk(new List<Bar>(), 3, 100, 110), 1, true));
	}

	[Fact]
	public void EachTimeFrameReadsItsOwnSeries()
	{
		// Hourly swings downward, then a 1-minute swing upward in the last hour.
		List<Bar> bars = Walk(new List<Bar>(), 360, 200, 180, 190, 170, 180, 160);
		Walk(bars, 10, 160, 162, 161, 163);
		Assert.True(Flag(bars, 1));
		Assert.False(Flag(bars, 60, true));
	}

	[Fact]
	public void AnEqualHighIsNoSwing()
	{
		List<Bar> bars = Walk(new List<Bar>(), 10, 100, 110);
		Walk(bars, 1, 110, 110);
		Assert.False(Flag(Walk(bars, 10, 110, 100, 115), 1));
	}

	[Fact]
	public void TheTrendHoldsBetweenTheLatestSwings()
	{
		Assert.True(Flag(Walk(new List<Bar>(), 10, 100, 110, 105, 115, 108), 1));
	}

	[Fact]
	public void SwingSizeReachesTheSwingRule()
	{
		List<Bar> bars = Walk(new List<Bar>(), 3, 100, 103, 101, 104);
		Assert.True(Flag(bars, 1, swingSize: 2));
		Assert.False(Flag(bars, 1, swingSize: 5));
	}
}
