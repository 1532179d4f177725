using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators.SOLMEREN123;

// Does the host's part for the trend: hands a file's 1-minute bars to a new panel and calls
// CallSwingBar for each timeframe given, as the panel's OnBarUpdate does, then prints the fill of
// that timeframe's box.
// Usage: TrendPanelExample.exe BARS.csv MINUTES...   (a line: yyyy-MM-dd HH:mm,open,high,low,close)
public static class Program
{
	public static int Main(string[] args)
	{
		List<Bar> bars = new List<Bar>();
		string[] lines = File.ReadAllLines(args[0]);
		for (int i = 0; i < lines.Length; i++)
		{
			string[] fields = lines[i].Split(',');
			DateTime time;
			double open, high, low, close;
			if (fields.Length != 5
				|| !DateTime.TryParseExact(fields[0].Trim(), "yyyy-MM-dd HH:mm", CultureInfo.InvariantCulture, DateTimeStyles.None, out time)
				|| !double.TryParse(fields[1], NumberStyles.Float, CultureInfo.InvariantCulture, out open)
				|| !double.TryParse(fields[2], NumberStyles.Float, CultureInfo.InvariantCulture, out high)
				|| !double.TryParse(fields[3], NumberStyles.Float, CultureInfo.InvariantCulture, out low)
				|| !double.TryParse(fields[4], NumberStyles.Float, CultureInfo.InvariantCulture, out close))
			{
				Console.Error.WriteLine("line " + (i + 1) + " is not a bar: " + lines[i]);
				return 1;
			}
			bars.Add(new Bar(time, open, high, low, close));
		}

		SOLMEREN12siDayTrendPanel panel = new SOLMEREN12siDayTrendPanel { Input = bars };
		for (int i = 1; i < args.Length; i++)
		{
			int minutes = int.Parse(args[i]);
			bool bSwingArmLong = false;
			panel.CallSwingBar(minutes, ref bSwingArmLong);
			Console.WriteLine(minutes + " " + (bSwingArmLong ? "up" : "down"));
		}
		return 0;
	}
}
