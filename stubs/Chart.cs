// Stand-in for NinjaTrader 8, the host program that loads the indicators: its chart, render and
// settings helpers, plain, with the members the indicators of src/ call. They need WPF and
// Direct2D, which run on the host, not under Mono.
#region Using declarations
using System;
using System.Windows.Media;
using SharpDX.Direct2D1;
#endregion

namespace NinjaTrader.Gui.Chart
{
	public enum ScaleJustification { Right }

	public class ChartControlProperties
	{
		public int BarMarginRight { get; set; }
		public float BarDistance { get; set; }
	}

	public class ChartControl
	{
		public ChartControlProperties Properties { get; } = new ChartControlProperties();

		public int GetXByBarIndex(ChartBars chartBars, int barIndex)
		{
			return (int)Math.Round((barIndex - chartBars.FromIndex) * Properties.BarDistance);
		}
	}

	public class ChartScale
	{
		public double MinValue { get; set; }
		public double MaxValue { get; set; }
		public int Height { get; set; }

		public int GetYByValue(double value)
		{
			return (int)Math.Round(Height - (value - MinValue) / (MaxValue - MinValue) * Height);
		}
	}

	public class ChartPanel
	{
		public int X { get; set; }
		public int Y { get; set; }
		public int W { get; set; }
		public int H { get; set; }
	}

	public class ChartBars
	{
		public int FromIndex { get; set; }
		public int ToIndex { get; set; }
	}
}

namespace NinjaTrader.Gui
{
	public static class Serialize
	{
		public static string BrushToString(System.Windows.Media.Brush brush)
		{
			return brush == null ? null : new BrushConverter().ConvertToString(brush);
		}

		public static System.Windows.Media.Brush StringToBrush(string value)
		{
			return value == null ? null : (System.Windows.Media.Brush)new BrushConverter().ConvertFromString(value);
		}
	}

	public static class DxExtensions
	{
		/// <summary>
		/// A Direct2D brush of the WPF brush's colour and opacity, for the given render target.
		/// </summary>
		public static SharpDX.Direct2D1.Brush ToDxBrush(this System.Windows.Media.Brush brush, RenderTarget renderTarget)
		{
			System.Windows.Media.SolidColorBrush solid = brush as System.Windows.Media.SolidColorBrush;
			System.Windows.Media.Color color = solid != null ? solid.Color : Colors.Transparent;
			return new SharpDX.Direct2D1.SolidColorBrush(renderTarget,
				new SharpDX.Mathematics.Interop.RawColor4(color.R / 255f, color.G / 255f, color.B / 255f, color.A / 255f * (float)brush.Opacity));
		}
	}
}

namespace NinjaTrader.Core
{
	public static class Globals
	{
		private static SharpDX.DirectWrite.Factory directWriteFactory;
		private static SharpDX.Direct2D1.Factory d2dFactory;

		public static SharpDX.DirectWrite.Factory DirectWriteFactory
		{
			get { return directWriteFactory ?? (directWriteFactory = new SharpDX.DirectWrite.Factory()); }
		}

		public static SharpDX.Direct2D1.Factory D2DFactory
		{
			get { return d2dFactory ?? (d2dFactory = new SharpDX.Direct2D1.Factory()); }
		}
	}
}
