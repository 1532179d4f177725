// Stand-in for NinjaTrader 8, the host program that loads the indicators: its script types, bars,
// series and log levels, with the members the indicators of src/ call.
#region Using declarations
using System;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript.Indicators;
#endregion

namespace NinjaTrader.NinjaScript
{
	public enum State { SetDefaults, Configure, DataLoaded, Terminated }

	public enum Calculate { OnBarClose }

	[AttributeUsage(AttributeTargets.Property)]
	public class NinjaScriptPropertyAttribute : Attribute { }

	/// <summary>
	/// A value per bar of the script's primary series, 0 where none was set, indexed by bars ago
	/// from the current bar. Reading it first brings its script up to date.
	/// </summary>
	public class Series<T>
	{
		private readonly Indicator owner;
		private readonly T[] values;
		private readonly bool[] isSet;

		public Series(Indicator owner)
		{
			this.owner = owner;
			values = new T[owner.BarsArray[0].Count];
			isSet = new bool[values.Length];
		}

		public T this[int barsAgo]
		{
			get
			{
				owner.Update();
				return values[owner.CurrentBars[0] - barsAgo];
			}
			set
			{
				values[owner.CurrentBars[0] - barsAgo] = value;
				isSet[owner.CurrentBars[0] - barsAgo] = true;
			}
		}

		public bool IsValidDataPointAt(int barIndex)
		{
			return isSet[barIndex];
		}

		public T GetValueAt(int barIndex)
		{
			return values[barIndex];
		}
	}

	/// <summary>
	/// One price of one of the script's series, indexed by bars ago from that series' current bar.
	/// </summary>
	public class PriceSeries
	{
		private readonly Indicator owner;
		private readonly int series;
		private readonly Func<Bar, double> price;

		public PriceSeries(Indicator owner, int series, Func<Bar, double> price)
		{
			this.owner = owner;
			this.series = series;
			this.price = price;
		}

		public double this[int barsAgo]
		{
			get { return price(owner.BarsArray[series][owner.CurrentBars[series] - barsAgo]); }
		}
	}
}

namespace NinjaTrader.Data
{
	public enum BarsPeriodType { Minute }

	public class Bar
	{
		public DateTime Time;
		public double Open;
		public double High;
		public double Low;
		public double Close;

		public Bar(DateTime time, double open, double high, double low, double close)
		{
			Time = time;
			Open = open;
			High = high;
			Low = low;
			Close = close;
		}
	}
}

namespace NinjaTrader.Cbi
{
	public enum LogLevel { Error }
}

namespace NinjaTrader.Custom
{
	/// <summary>
	/// The resource class that Display attributes name as their ResourceType.
	/// </summary>
	public static class Resource { }
}
