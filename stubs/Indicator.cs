// Stand-in for NinjaTrader 8, the host program that loads the indicators: the Indicator base class,
// with the members the indicators of src/ call. It runs a script's bars through OnBarUpdate and
// hosts the indicators that a script makes through the generated factory (CacheIndicator).
#region Using declarations
using System;
using System.Collections.Generic;
using System.Linq;
using NinjaTrader.Cbi;
using NinjaTrader.Data;
using NinjaTrader.Gui.Chart;
using SharpDX.Direct2D1;
#endregion

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator
	{
		private readonly List<int> addedMinutes = new List<int>();
		// [0] is the primary series, the Input bars; [n] is the n-th series added in Configure.
		internal List<Bar>[] BarsArray;
		// Each bar of every series as (series, index), in time order, the primary first at equal times.
		private List<KeyValuePair<int, int>> barUpdates;
		private int nBarUpdatesDone;
		private bool bInBarLoop;
		private DateTime currentTime;
		private Indicator host;

		/// <summary>
		/// The instrument's 1-minute bars, which the host hands to the script it runs.
		/// </summary>
		public IList<Bar> Input { get; set; }
		public State State { get; private set; }
		public int BarsInProgress { get; private set; }
		public int[] CurrentBars { get; private set; }
		public PriceSeries[] Highs { get; private set; }
		public PriceSeries[] Lows { get; private set; }
		public PriceSeries[] Closes { get; private set; }

		public string Description { get; set; }
		public string Name { get; set; }
		public Calculate Calculate { get; set; }
		public bool IsOverlay { get; set; }
		public bool DisplayInDataBox { get; set; }
		public bool DrawOnPricePanel { get; set; }
		public bool PaintPriceMarkers { get; set; }
		public ScaleJustification ScaleJustification { get; set; }
		public bool IsSuspendedWhileInactive { get; set; }

		public ChartControl ChartControl { get; set; }
		public ChartPanel ChartPanel { get; set; }
		public ChartBars ChartBars { get; set; }
		public RenderTarget RenderTarget { get; set; }

		/// <summary>
		/// The host's call: it sets the state and runs OnStateChange. The bars of every series are
		/// built on entering DataLoaded, before the script sees that state.
		/// </summary>
		public void SetState(State state)
		{
			State = state;
			if (state == State.DataLoaded)
				LoadBars();
			OnStateChange();
		}

		protected virtual void OnStateChange() { }

		protected virtual void OnBarUpdate() { }

		protected virtual void OnRender(ChartControl chartControl, ChartScale chartScale) { }

		public virtual void OnRenderTargetChanged() { }

		protected void AddDataSeries(BarsPeriodType barsPeriodType, int barsPeriodValue)
		{
			addedMinutes.Add(barsPeriodValue);
		}

		protected void Log(string message, LogLevel logLevel)
		{
			Console.Error.WriteLine(logLevel + ": " + message);
		}

		private void LoadBars()
		{
			BarsArray = new[] { Input.ToList() }.Concat(addedMinutes.Select(minutes => Gather(Input, minutes))).ToArray();
			CurrentBars = BarsArray.Select(bars => -1).ToArray();
			barUpdates = Enumerable.Range(0, BarsArray.Length)
				.SelectMany(series => BarsArray[series].Select((bar, index) => new KeyValuePair<int, int>(series, index)))
				.OrderBy(update => BarsArray[update.Key][update.Value].Time).ThenBy(update => update.Key).ToList();
			Highs = BarsArray.Select((bars, series) => new PriceSeries(this, series, bar => bar.High)).ToArray();
			Lows = BarsArray.Select((bars, series) => new PriceSeries(this, series, bar => bar.Low)).ToArray();
			Closes = BarsArray.Select((bars, series) => new PriceSeries(this, series, bar => bar.Close)).ToArray();
		}

		/// <summary>
		/// Each bar gathers the 1-minute bars of one block of the given minutes in its day: the open
		/// of the first, the highest high, the lowest low, and the close and time of the last.
		/// </summary>
		private static List<Bar> Gather(IList<Bar> minuteBars, int minutes)
		{
			List<Bar> bars = new List<Bar>();
			DateTime lastBlock = DateTime.MinValue;
			foreach (Bar minuteBar in minuteBars)
			{
				DateTime block = minuteBar.Time.Date.AddMinutes((int)minuteBar.Time.TimeOfDay.TotalMinutes / minutes * minutes);
				if (bars.Count == 0 || block != lastBlock)
				{
					bars.Add(new Bar(minuteBar.Time, minuteBar.Open, minuteBar.High, minuteBar.Low, minuteBar.Close));
					lastBlock = block;
					continue;
				}
				Bar bar = bars[bars.Count - 1];
				bar.Time = minuteBar.Time;
				bar.High = Math.Max(bar.High, minuteBar.High);
				bar.Low = Math.Min(bar.Low, minuteBar.Low);
				bar.Close = minuteBar.Close;
			}
			return bars;
		}

		/// <summary>
		/// Runs the bars not yet processed through OnBarUpdate: up to its host's current bar while
		/// the host is in its own bar loop, else every loaded bar.
		/// </summary>
		public void Update()
		{
			if (barUpdates == null || bInBarLoop)
				return;
			DateTime until = host != null && host.bInBarLoop ? host.currentTime : DateTime.MaxValue;
			bInBarLoop = true;
			try
			{
				while (nBarUpdatesDone < barUpdates.Count)
				{
					KeyValuePair<int, int> update = barUpdates[nBarUpdatesDone];
					DateTime time = BarsArray[update.Key][update.Value].Time;
					if (time > until)
						break;
					nBarUpdatesDone++;
					currentTime = time;
					BarsInProgress = update.Key;
					CurrentBars[update.Key] = update.Value;
					OnBarUpdate();
				}
			}
			finally { bInBarLoop = false; }
		}

		/// <summary>
		/// Hosts an indicator made by the generated factory: it takes this script's bars, is
		/// configured, and is kept in the cache so that the same parameters and input find it again.
		/// </summary>
		protected T CacheIndicator<T>(T indicator, IList<Bar> input, ref T[] cache) where T : Indicator
		{
			indicator.Input = input;
			indicator.host = this;
			indicator.SetState(State.Configure);
			indicator.SetState(State.DataLoaded);
			cache = (cache ?? new T[0]).Concat(new[] { indicator }).ToArray();
			return indicator;
		}

		public bool EqualsInput(IList<Bar> input)
		{
			return ReferenceEquals(Input, input);
		}
	}
}
