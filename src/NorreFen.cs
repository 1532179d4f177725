#region Using declarations
using System;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Xml.Serialization;
using NinjaTrader.Data;
using NinjaTrader.NinjaScript;
#endregion

//This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators.SOLMEREN123
{
	/// <summary>
	/// The trend of one timeframe, read from its swings: 1 once that timeframe's close breaks above
	/// the latest swing high, -1 once it breaks below the latest swing low, 0 before either.
	/// </summary>
	public class NorreFen : Indicator
	{
		private double dSwingHigh = double.NaN;
		private double dSwingLow = double.NaN;
		private int nTrend = 0;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"The trend of one timeframe, from its swing highs and lows.";
				Name										= "NorreFen";
				Calculate									= Calculate.OnBarClose;
				IsOverlay									= true;
				SwingStrength								= 5;
				UseHighLow									= true;
				TimeFrame									= 1;
			}
			else if (State == State.Configure)
			{
				// The TimeFrame series is BarsInProgress 1.
				AddDataSeries(BarsPeriodType.Minute, TimeFrame);
			}
			else if (State == State.DataLoaded)
			{
				TrendIs = new Series<double>(this);
			}
		}

		protected override void OnBarUpdate()
		{
			if (BarsInProgress == 1)
			{
				// The bar SwingStrength bars ago is a swing once SwingStrength bars stand on each
				// side of it, all strictly lower for a high and strictly higher for a low.
				if (CurrentBars[1] >= 2 * SwingStrength)
				{
					PriceSeries highs = UseHighLow ? Highs[1] : Closes[1];
					PriceSeries lows = UseHighLow ? Lows[1] : Closes[1];
					bool bSwingHigh = true;
					bool bSwingLow = true;
					for (int i = 0; i <= 2 * SwingStrength; i++)
					{
						if (i == SwingStrength)
							continue;
						if (highs[i] >= highs[SwingStrength])
							bSwingHigh = false;
						if (lows[i] <= lows[SwingStrength])
							bSwingLow = false;
					}
					if (bSwingHigh)
						dSwingHigh = highs[SwingStrength];
					if (bSwingLow)
						dSwingLow = lows[SwingStrength];
				}

				if (Closes[1][0] > dSwingHigh)
					nTrend = 1;
				else if (Closes[1][0] < dSwingLow)
					nTrend = -1;
			}
			// Set on every series, so that the trend reads the same whichever series is in progress.
			TrendIs[0] = nTrend;
		}

		#region Properties
		[Range(1, int.MaxValue)]
		[NinjaScriptProperty]
		[Display(Name = "Swing Strength", Order = 0, GroupName = "Parameters")]
		public int SwingStrength { get; set; }

		[NinjaScriptProperty]
		[Display(Name = "Use High Low", Description = "Swings from the bars' highs and lows, else from their closes", Order = 1, GroupName = "Parameters")]
		public bool UseHighLow { get; set; }

		[NinjaScriptProperty]
		[Display(Name = "Time Frame (minutes)", Order = 2, GroupName = "Parameters")]
		public int TimeFrame { get; set; }

		[Browsable(false)]
		[XmlIgnore]
		public Series<double> TrendIs { get; private set; }
		#endregion
	}
}

#region NinjaScript generated code. Neither change nor remove.

namespace NinjaTrader.NinjaScript.Indicators
{
	public partial class Indicator
	{
		private SOLMEREN123.NorreFen[] cacheNorreFen;
		public SOLMEREN123.NorreFen NorreFen(int swingStrength, bool useHighLow, int timeFrame)
		{
			if (cacheNorreFen != null)
				for (int idx = 0; idx < cacheNorreFen.Length; idx++)
					if (cacheNorreFen[idx] != null && cacheNorreFen[idx].SwingStrength == swingStrength && cacheNorreFen[idx].UseHighLow == useHighLow && cacheNorreFen[idx].TimeFrame == timeFrame && cacheNorreFen[idx].EqualsInput(Input))
						return cacheNorreFen[idx];
			return CacheIndicator<SOLMEREN123.NorreFen>(new SOLMEREN123.NorreFen(){ SwingStrength = swingStrength, UseHighLow = useHighLow, TimeFrame = timeFrame }, Input, ref cacheNorreFen);
		}
	}
}

#endregion
