/*
 * Draws a strip of twelve coloured boxes at a fixed pixel spot on the chart, one for each
 * minute-based timeframe from 1 to 1440 minutes, each filled with the up or down brush according
 * to a trend flag. OnStateChange adds the twelve extra series in Configure. OnBarUpdate routes
 * each series' closed bar by its BarsInProgress index to CallSwingBar, which asks NorreFen for the
 * trend on that timeframe and stores it in a per-timeframe bool field. OnRender reads those shared
 * fields to pick each box's fill and draws a label over it, using Direct2D brushes that
 * OnRenderTargetChanged rebuilds from the WPF brushes kept in dxmBrushes. Helpers that fill the
 * area between two series as polygons split at their crossings sit alongside the properties.
 */
#region Using declarations
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Xml.Serialization;
using NinjaTrader.Cbi;
using NinjaTrader.Core;
using NinjaTrader.Data;
using NinjaTrader.Gui;
using NinjaTrader.Gui.Chart;
using NinjaTrader.NinjaScript;
using SharpDX;
using SharpDX.Direct2D1;
using SharpDX.DirectWrite;
#endregion

//This namespace holds Indicators in this folder and is required. Do not change it. 
namespace NinjaTrader.NinjaScript.Indicators.SOLMEREN123
{
	public class SOLMEREN12siDayTrendPanel : Indicator
	{
		/// <summary>
		/// Pixel offsets of the strip's top-left corner from the chart panel's own corner; the
		/// PixelOriginx and PixelOriginy setters keep them at zero or above.
		/// </summary>
		private int nPixelOriginx=600;
		private int nPixelOriginy=10;
		// Wizard generated variables
		private int nRangePeriod = 28; // Default setting for RangePeriod
		private double dRangeFactor = 5; // Default setting for RangeFactor
		/// <summary>
		/// Passed as the first argument to NorreFen for every timeframe; the SwingSize setter keeps
		/// it at 1 or more.
		/// </summary>
		private int nSwingSize = 5;
		
		/// <summary>
		/// Holds the chart's right bar margin as read in DataLoaded so that Terminated can write it
		/// back; a stored 0 skips the restore.
		/// </summary>
		private int nTmpMargin;
		
		/// <summary>
		/// Each timeframe has one trend flag, written by CallSwingBar and read by OnRender to pick
		/// the box fill, and three zone flags that OnRender checks in the order 1, 2, 3 to choose
		/// the label suffix, so when several are true the lowest zone number wins.
		/// </summary>
		private bool bSwingArm1Long = false;
		private bool bZone11Hit = false;
		private bool bZone12Hit = false;
		private bool bZone13Hit = false;
		private bool bSwingArm2Long = false;
		private bool bZone21Hit = false;
		private bool bZone22Hit = false;
		private bool bZone23Hit = false;
		private bool bSwingArm3Long = false;
		private bool bZone31Hit = false;
		private bool bZone32Hit = false;
		private bool bZone33Hit = false;
		private bool bSwingArm5Long = false;
		private bool bZone51Hit = false;
		private bool bZone52Hit = false;
		private bool bZone53Hit = false;
		private bool bSwingArm10Long = false;
		private bool bZone101Hit = false;
		private bool bZone102Hit = false;
		private bool bZone103Hit = false;
		private bool bSwingArm15Long = false;
		private bool bZone151Hit = false;
		private bool bZone152Hit = false;
		private bool bZone153Hit = false;
		private bool bSwingArm30Long = false;
		private bool bZone301Hit = false;
		private bool bZone302Hit = false;
		private bool bZone303Hit = false;
		private bool bSwingArm60Long = false;
		private bool bZone601Hit = false;
		private bool bZone602Hit = false;
		private bool bZone603Hit = false;
		private bool bSwingArm120Long = false;
		private bool bZone1201Hit = false;
		private bool bZone1202Hit = false;
		private bool bZone1203Hit = false;
		private bool bSwingArm240Long = false;
		private bool bZone2401Hit = false;
		private bool bZone2402Hit = false;
		private bool bZone2403Hit = false;
		private bool bSwingArm480Long = false;
		private bool bZone4801Hit = false;
		private bool bZone4802Hit = false;
		private bool bZone4803Hit = false;
		private bool bSwingArmDayLong = false;
		private bool bZoneDay1Hit = false;
		private bool bZoneDay2Hit = false;
		private bool bZoneDay3Hit = false;
		private bool bSwingArmWeekLong = false;
		private bool bZoneWeek1Hit = false;
		private bool bZoneWeek2Hit = false;
		private bool bZoneWeek3Hit = false;

		protected override void OnStateChange()
		{
			if (State == State.SetDefaults)
			{
				Description									= @"";
				Name										= "NorreFenPanel";
				// With OnBarClose, OnBarUpdate runs once per closed bar of each series, so each
				// flag reflects the last completed bar of its timeframe.
				Calculate 									= Calculate.OnBarClose;
				IsOverlay									= true;
				DisplayInDataBox 							= true;
				DrawOnPricePanel							= true;
				PaintPriceMarkers							= true;
				ScaleJustification 							= NinjaTrader.Gui.Chart.ScaleJustification.Right;
				IsSuspendedWhileInactive					= false;
				
				// The brush property setters index dxmBrushes by key, so the dictionary and all
				// four entries must exist before the defaults below are assigned, or the indexer
				// throws KeyNotFoundException.
				dxmBrushes = new Dictionary<string, DXMediaMap>();
			
				string[] requiredBrushes = new string[]{"pBullBrush","pDownTrendBrush","pOutlineBrush","pFontColor"};
				foreach(string brush in requiredBrushes)
					dxmBrushes.Add(brush, new DXMediaMap());
				
				// Set before the brushes because each brush setter calls SetOpacity, which reads
				// this value; 40 gives an opacity of 0.4.
				nRegionColorOpacity = 40; //Set a default value						
				pBullBrush = Brushes.Green;					
				pDownTrendBrush = Brushes.Red;					
				pOutlineBrush = Brushes.Orange;	
				// The pFontColor setter does not call SetOpacity, so the label text keeps the
				// brush's own opacity.
				pFontColor = Brushes.White;
			}
			else if (State == State.Configure)
			{
				// Added series get BarsInProgress 1 to 12 in this order, which is the mapping
				// OnBarUpdate relies on; inserting or reordering a line here shifts every later
				// index.
				AddDataSeries(BarsPeriodType.Minute, 1); 
				AddDataSeries(BarsPeriodType.Minute, 2);
				AddDataSeries(BarsPeriodType.Minute, 3);
				AddDataSeries(BarsPeriodType.Minute, 5);
				AddDataSeries(BarsPeriodType.Minute, 10);
				AddDataSeries(BarsPeriodType.Minute, 15);					
				AddDataSeries(BarsPeriodType.Minute, 30);
				AddDataSeries(BarsPeriodType.Minute, 60);
				AddDataSeries(BarsPeriodType.Minute, 120);
				AddDataSeries(BarsPeriodType.Minute, 240);
				AddDataSeries(BarsPeriodType.Minute, 480);
				AddDataSeries(BarsPeriodType.Minute, 1440);
				// Clears the name once configuration starts, replacing the "NorreFenPanel" name
				// set in SetDefaults.
				this.Name = "";
			}
			else if (State == State.DataLoaded)
			{
				// The margin is captured only when a chart hosts the indicator, since ChartControl
				// is null otherwise.
				if (ChartControl != null)
					nTmpMargin = ChartControl.Properties.BarMarginRight;
			}	
			else if (State == State.Terminated)
			{
				if (ChartControl != null && nTmpMargin != 0)
					ChartControl.Properties.BarMarginRight = nTmpMargin;							
			}
		}
		  		
		/// <summary>
		/// BarsInProgress 0, the primary series, matches no branch and does nothing. From index 4
		/// on the timeframe passed differs from the index: index 4 is the 5-minute series, so it
		/// passes 5 and writes bSwingArm5Long, and index 12 is the 1440-minute series.
		/// </summary>
		protected override void OnBarUpdate()
		{ 		
			if (BarsInProgress == 1)	
				CallSwingBar(1,ref bSwingArm1Long);	
			
			if (BarsInProgress == 2)
				CallSwingBar(2,ref bSwingArm2Long);					
		
			if (BarsInProgress == 3)		
				CallSwingBar(3,ref bSwingArm3Long);			
		
			if (BarsInProgress == 4)	
				CallSwingBar(5,ref bSwingArm5Long);		
			
			if (BarsInProgress == 5)	
				CallSwingBar(10,ref bSwingArm10Long);		
			
			if (BarsInProgress == 6)		
				CallSwingBar(15,ref bSwingArm15Long);	
									
			if (BarsInProgress == 7)
				CallSwingBar(30,ref bSwingArm30Long);
			
			if (BarsInProgress == 8)			
				CallSwingBar(60,ref bSwingArm60Long);
			
			if (BarsInProgress == 9)	
				CallSwingBar(120,ref bSwingArm120Long);
			
			if (BarsInProgress == 10)	
				CallSwingBar(240,ref bSwingArm240Long);
			
			if (BarsInProgress == 11)	
				CallSwingBar(480,ref bSwingArm480Long);			
									
			if (BarsInProgress == 12)
				CallSwingBar(1440,ref bSwingArmDayLong);
		}		
		
		/// <summary>
		/// Direct2D brushes belong to one render target, so each time the target changes every
		/// stored DX brush is disposed and rebuilt from its WPF brush; while RenderTarget is null
		/// the old brushes are disposed and no new ones are made. Any exception is logged rather
		/// than thrown.
		/// </summary>
		public override void OnRenderTargetChanged()
		{							
			try
			{
				foreach (KeyValuePair<string, DXMediaMap> map in dxmBrushes)
				{					
					if (map.Value.DxBrush != null)
						map.Value.DxBrush.Dispose();
					
					if (RenderTarget != null)
						map.Value.DxBrush = map.Value.MediaBrush.ToDxBrush(RenderTarget);
				}
			}
			catch (Exception ex) { Log(ex.ToString(), LogLevel.Error);	}			
		}
		
		protected override void OnRender(ChartControl chartControl, ChartScale chartScale)
		{
			base.OnRender(chartControl, chartScale);
			// The antialias mode is saved here and restored at the end so that later chart drawing
			// does not inherit the PerPrimitive setting.
			AntialiasMode oldAntialiasMode = RenderTarget.AntialiasMode;
            RenderTarget.AntialiasMode = SharpDX.Direct2D1.AntialiasMode.PerPrimitive;
			
			// The boxes, like the labels below, add ChartPanel.X and ChartPanel.Y to nPixelOriginx
			// and nPixelOriginy, so each label starts on its box wherever the panel starts.
			// The first eight boxes are 35 pixels wide at offsets 0, 35, ..., 245. The hour and
			// day boxes are 45 wide, so their offsets step by 45.
			RectangleF Box = new RectangleF(ChartPanel.X+nPixelOriginx, ChartPanel.Y+nPixelOriginy, 35, 15);
			
			// A false flag, which is also the starting value before any bar has updated, fills the
			// box with the down-trend brush.
			if (bSwingArm1Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);				
			
			// The outline is drawn after the fill so that it stays on top of it.
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+35, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm2Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
		
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+70, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm3Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);	
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+105, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm5Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+140, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm10Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+175, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm15Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+210, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm30Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+245, ChartPanel.Y+nPixelOriginy, 35, 15);
			if (bSwingArm60Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			// The first 45-wide box starts at 280, right after the last 35-wide box (245 + 35).
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+280, ChartPanel.Y+nPixelOriginy, 45, 15);					
			if (bSwingArm120Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			// 315+10 equals 325, that is 280 + 45; the next two boxes continue at 370 and 415 in
			// the same way.
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+315+10, ChartPanel.Y+nPixelOriginy, 45, 15);					
			if (bSwingArm240Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+350+20, ChartPanel.Y+nPixelOriginy, 45, 15);					
			if (bSwingArm480Long)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);
			
			Box = new RectangleF(ChartPanel.X+nPixelOriginx+385+30, ChartPanel.Y+nPixelOriginy, 45, 15);					
			if (bSwingArmDayLong)
				RenderTarget.FillRectangle(Box, dxmBrushes["pBullBrush"].DxBrush);			
			 else 
				RenderTarget.FillRectangle(Box, dxmBrushes["pDownTrendBrush"].DxBrush);
			
			RenderTarget.DrawRectangle(Box, dxmBrushes["pOutlineBrush"].DxBrush);

			// Each label's layout rectangle starts at its box's top-left corner and spans the full
			// panel size, so text wider than the box is not clipped to it.
			Vector2 startPoint = new Vector2(ChartPanel.X+nPixelOriginx, ChartPanel.Y+nPixelOriginy);
			// A new TextFormat is made on every render and disposed at the end of this method.
			TextFormat labelFormat = new TextFormat(Globals.DirectWriteFactory, "Arial", 12);			
			RectangleF labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
					
			string strText = "";
			
			// With bZone11Hit true the label reads "1:Z1"; with no zone flag true it is just the
			// timeframe name "1".
			if (bZone11Hit)
				strText = "1:Z1";
			else if (bZone12Hit)
				strText = "1:Z2";
			else if (bZone13Hit)
				strText = "1:Z3";
			else	
				strText = "1";
			
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);		
			
			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+35, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone21Hit)
				strText = "2:Z1";
			else if (bZone22Hit)
				strText = "2:Z2";
			else if (bZone23Hit)
				strText = "2:Z3";
			else	
				strText = "2";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			
	
			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+70, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone31Hit)
				strText = "3:Z1";
			else if (bZone32Hit)
				strText = "3:Z2";
			else if (bZone33Hit)
				strText = "3:Z3";
			else	
				strText = "3";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			
			
			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+105, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone51Hit)
				strText = "5:Z1";
			else if (bZone52Hit)
				strText = "5:Z2";
			else if (bZone53Hit)
				strText = "5:Z3";
			else	
				strText = "5";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			

			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+140, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone101Hit)
				strText = "10:Z1";
			else if (bZone102Hit)
				strText = "10:Z2";
			else if (bZone103Hit)
				strText = "10:Z3";
			else	
				strText = "10";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);				
	
			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+175, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone151Hit)
				strText = "15:Z1";
			else if (bZone152Hit)
				strText = "15:Z2";
			else if (bZone153Hit)
				strText = "15:Z3";
			else	
				strText = "15";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);						

			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+210, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone301Hit)
				strText = "30:Z1";
			else if (bZone302Hit)
				strText = "30:Z2";
			else if (bZone303Hit)
				strText = "30:Z3";
			else	
				strText = "30";

			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);							
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);							

			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+245, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone601Hit)
				strText = "60:Z1";
			else if (bZone602Hit)
				strText = "60:Z2";
			else if (bZone603Hit)
				strText = "60:Z3";
			else	
				strText = "60";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			

			// From here the labels use hour names: 120 minutes shows 2HR, 240 shows 4HR, 480 shows
			// 8HR and 1440 shows DAY.
			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+280, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone1201Hit)
				strText = "2HR:Z1";
			else if (bZone1202Hit)
				strText = "2HR:Z2";
			else if (bZone1203Hit)
				strText = "2HR:Z3";
			else	
				strText = "2HR";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			

			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+315+10, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone2401Hit)
				strText = "4HR:Z1";
			else if (bZone2402Hit)
				strText = "4HR:Z2";
			else if (bZone2403Hit)
				strText = "4HR:Z3";
			else	
				strText = "4HR";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			

			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+350+20, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZone4801Hit)
				strText = "8HR:Z1";
			else if (bZone4802Hit)
				strText = "8HR:Z2";
			else if (bZone4803Hit)
				strText = "8HR:Z3";
			else	
				strText = "8HR";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			

			startPoint = new Vector2(ChartPanel.X+nPixelOriginx+385+30, ChartPanel.Y+nPixelOriginy);				
			labelRect = new RectangleF(startPoint.X, startPoint.Y, ChartPanel.W, ChartPanel.H);
			
			if (bZoneDay1Hit)
				strText = "DAY:Z1";
			else if (bZoneDay2Hit)
				strText = "DAY:Z2";
			else if (bZoneDay3Hit)
				strText = "DAY:Z3";
			else	
				strText = "DAY";
						
			RenderTarget.DrawText(strText, labelFormat, labelRect, dxmBrushes["pFontColor"].DxBrush);			
			// Disposed here because the DirectWrite object holds unmanaged resources and a fresh
			// one is created on every render.
			labelFormat.Dispose();
			RenderTarget.AntialiasMode = oldAntialiasMode;
		}
		
		/// <summary>
		/// Treats p1-p2 and p3-p4 as infinite lines, not segments, and returns where they meet. A
		/// and B are the x and y deltas of each line, cross is the 2D cross product of the two
		/// directions, and t1 is how far along p1-p2 the meeting point lies. Example: p1 (0,0), p2
		/// (2,2), p3 (0,2), p4 (2,0) give cross 8 and t1 0.5, so the result is (1,1). For parallel
		/// lines cross is 0 and the float division yields infinity or NaN.
		/// </summary>
		private Vector2 FindIntersection(Vector2 p1, Vector2 p2, Vector2 p3, Vector2 p4)
		{
		    // Get A,B of first line - points : p1 to p2
		    float A1 = p2.X - p1.X;
		    float B1 = p2.Y - p1.Y;

		    // Get A,B of second line - points : p3 to p4
		    float A2 = p4.X - p3.X;
		    float B2 = p4.Y - p3.Y;
		    
		    float cross = (A2 * B1) - (A1 * B2);

		    // Get the intersection point
		    float t1 = ((p1.X - p3.X) * B2 + (p3.Y - p1.Y) * A2) / cross;

		    return new Vector2(p1.X + (A1 * t1), p1.Y + (B1 * t1));
		 } 
		
		#region Properties
		
		/// <summary>
		/// Turns nRegionColorOpacity from a percentage into the 0-1 Opacity range, so 40 becomes
		/// 0.4. A frozen brush, such as a predefined Brushes colour, cannot be changed, so it is
		/// cloned first. The result is frozen again, which lets WPF share it across threads. A null
		/// brush leaves the entry untouched.
		/// </summary>
		private void SetOpacity(string brushName)
		{
			if (dxmBrushes[brushName].MediaBrush == null) return;
			if (dxmBrushes[brushName].MediaBrush.IsFrozen)
				dxmBrushes[brushName].MediaBrush = dxmBrushes[brushName].MediaBrush.Clone();
			
			dxmBrushes[brushName].MediaBrush.Opacity = nRegionColorOpacity/100.0;
			dxmBrushes[brushName].MediaBrush.Freeze();
		}
		
		// This method fills the plot area of a figure
		private void DrawFigure(SharpDXFigure figure)
		{
			
			//Create the path and the geometry with Direct2D
			SharpDX.Direct2D1.PathGeometry myDxPathGeometry = new SharpDX.Direct2D1.PathGeometry(Globals.D2DFactory);
		    // The figure starts at Points[0] and the loop also begins at index 0, so its first
		    // segment has zero length; the extra line back to Points[0] plus FigureEnd.Closed
		    // close the outline. Points must hold at least one element, or reading Points[0]
		    // throws.
		    GeometrySink DxGeoSink = myDxPathGeometry.Open();

		    DxGeoSink.BeginFigure(figure.Points[0], FigureBegin.Filled);
			for (int i = 0; i < figure.Points.Length; ++i)	
			{												
		    	DxGeoSink.AddLine(figure.Points[i]);			
			}		    
			DxGeoSink.AddLine(figure.Points[0]);
		    DxGeoSink.EndFigure(FigureEnd.Closed);

		    DxGeoSink.Close();
		
			// figure.Color is a key into dxmBrushes, not a colour value, so it must name one of
			// the four registered brushes.
			RenderTarget.FillGeometry(myDxPathGeometry, dxmBrushes[figure.Color].DxBrush);
			    
	 		myDxPathGeometry.Dispose();		    
	    	DxGeoSink.Dispose();		
		}

		/// <summary>
		/// Fills the area between two series with one polygon per stretch where their order stays
		/// the same. A stretch gets upperColor where the first series is drawn above the second and
		/// lowerColor otherwise. displacement shifts every point right by that many bars, and the
		/// start bar is pulled back by the same amount (clamped at 0) so that the leftmost visible
		/// bars still get data.
		/// </summary>
		private void DrawRegionBetweenSeries(ChartScale chartScale, Series<double> firstSeries, Series<double> secondSeries, string upperColor, string lowerColor, int displacement)
		{
			// Create collections for plotting points to stroke and points to fill
			List<Vector2> firstPoints = new List<Vector2>();
			List<Vector2> secondPoints = new List<Vector2>();
			List<Vector2> calcPoints = new List<Vector2>();
			List<SharpDXFigure> figures = new List<SharpDXFigure>();

			// Loop over the chart for the first series
			int startIndex = ChartBars.FromIndex - displacement > 0 ? ChartBars.FromIndex - displacement : 0;
			for (int i = ChartBars.ToIndex, x = startIndex; x <= i; x++) 
			{
				if(firstSeries.IsValidDataPointAt(x))
				{
					// Bars where the first series has no valid value are skipped for both series,
					// so the two lists stay the same length and aligned by index.
					firstPoints.Add(new Vector2(ChartControl.GetXByBarIndex(ChartBars, x + displacement), chartScale.GetYByValue(firstSeries.GetValueAt(x))));
					secondPoints.Add(new Vector2(ChartControl.GetXByBarIndex(ChartBars, x + displacement), chartScale.GetYByValue(secondSeries.GetValueAt(x))));
				}
			}
	
			// lastStart marks the index where the current polygon began. skip is set after the
			// series touch exactly, so that a run of equal points does not start empty polygons.
			// firstPoint stays true while the leading points are equal.
			int lastStart = 0;
			bool skip = false;
			bool firstPoint = true;
		
			for(int i = 0; i < firstPoints.Count; ++i)
			{							
				if (firstPoint)
				{				
					firstPoint = false;
					// Leading points where the two series coincide are passed over and lastStart
					// moves with them, so the first polygon starts at the first point where they
					// differ. With a single point this is the only branch taken and no figure is
					// made.
					if (firstPoints[i].Y == secondPoints[i].Y)
					{				
						firstPoint = true;											
						lastStart = i;						
					}		
					if (!firstPoint)
						calcPoints.Add(firstPoints[i]);															
				}
				else if ((firstPoints[i].Y == secondPoints[i].Y && !skip) || (firstPoints[i].Y > secondPoints[i].Y && firstPoints[i-1].Y < secondPoints[i-1].Y) || (secondPoints[i].Y > firstPoints[i].Y && secondPoints[i-1].Y < firstPoints[i-1].Y))
				{
						
					// Reached when the series touch, or when the sign of first.Y minus second.Y
					// flips between i-1 and i; screen Y grows downward, so a smaller Y means a
					// higher value. Example: first Y goes 10 then 20 and second Y goes 20 then 10,
					// at x 0 and 10. They cross at (5,15), the polygon is (0,10), (5,15), (0,20),
					// and since 10 < 20 at i-1 it gets upperColor.
					skip = false;												
					Vector2 intersect = firstPoints[i].Y == secondPoints[i].Y ? firstPoints[i] : FindIntersection(firstPoints[i-1], firstPoints[i],secondPoints[i - 1], secondPoints[i]);														
					calcPoints.Add(intersect);										

					// Walks the second series backwards to lastStart, so the polygon traces the
					// first series forward and returns along the second.
					for (int j = i - 1; j >= lastStart; --j)						
						calcPoints.Add(secondPoints[j]);				
							
					SharpDXFigure f = new SharpDXFigure(calcPoints.ToArray(), (firstPoints[i - 1].Y < secondPoints[i - 1].Y ? upperColor : lowerColor));												
					figures.Add(f);																	
					calcPoints.Clear();
					// After a true crossing, the next polygon is seeded with the points at i on
					// both sides of the intersection. After a touch nothing is seeded and skip is
					// set, so the next differing point restarts the polygon from i-1.
					if (firstPoints[i].Y != secondPoints[i].Y)
					{
						calcPoints.Add(secondPoints[i]);									
						calcPoints.Add(intersect);
						calcPoints.Add(firstPoints[i]);		
					}
					else
					{								
						skip = true;
					}
					
					//Begin next drawing phase
					lastStart = i;												
				}
				else if (i == firstPoints.Count - 1)
				{
					//at the last bar draw final path, but dont draw an end
					calcPoints.Add(firstPoints[i]);
					// On the last point the polygon is closed against the second series from i
					// back to lastStart, and its colour is taken from the order of the two series
					// at i.
					for (int j = i; j >= lastStart; --j)						
						calcPoints.Add(secondPoints[j]);				
						
					SharpDXFigure f = new SharpDXFigure(calcPoints.ToArray(), (firstPoints[i].Y < secondPoints[i].Y ? upperColor : lowerColor));						
					figures.Add(f);																	
					calcPoints.Clear();
					
					break;
				}
				else if (firstPoints[i].Y != secondPoints[i].Y)
				{					
					// After a touch, the touching point becomes the new polygon's first vertex and
					// its lastStart.
					if (skip)
					{
						calcPoints.Add(firstPoints[i - 1]);
						lastStart = i - 1;
					}

					calcPoints.Add(firstPoints[i]);							
					skip = false;
				}
			}

			// Figures are drawn only after the whole pass has finished, each one through
			// DrawFigure.
			foreach (SharpDXFigure f in figures)				
				DrawFigure(f);						
		}
		
		/// <summary>
		/// This sets the flag to long only when the NorreFen value for the given timeframe reads
		/// exactly 1 on the current bar. Any other value, including 0, clears the flag, so that box
		/// is filled with the down-trend colour.
		/// </summary>
		public void CallSwingBar(int nTimeFrame,ref bool bSwingArmLongActivated)
		{
			// nSwingSize is the first argument here, so changing SwingSize changes the trend
			// reading for every timeframe.
			NorreFen norreFen = this.NorreFen(nSwingSize, true, nTimeFrame);				
			if (norreFen.TrendIs[0] == 1)
				bSwingArmLongActivated = true;
			else
				bSwingArmLongActivated = false;
		}

		
		/// <summary>
		/// Percent opacity that SetOpacity applies to the up, down and outline brushes; the Range
		/// attribute sets the lower bound at 1, so 0 is not accepted.
		/// </summary>
		[Display(Name="Bar Opacity", Description="",Order=6, GroupName="Bar Parameters")]
		[NinjaScriptProperty]
		[Range(1, int.MaxValue)]
		public int nRegionColorOpacity { get; set; }
		
		/// <summary>
		/// Negative inputs are raised to 0, so the strip never starts left of or above the chart
		/// panel's corner.
		/// </summary>
		[Display(Name = "Origin x axis", Order = 0, GroupName = "Bar Parameters")]
		public int PixelOriginx
		{
			get { return nPixelOriginx; } set { nPixelOriginx = Math.Max(0, value); }		
		}

		[Display(Name = "Origin y axis", Order = 0, GroupName = "Bar Parameters")]
		public int PixelOriginy
		{
			get { return nPixelOriginy; } set { nPixelOriginy = Math.Max(0, value); }		
		}
		
		/// <summary>
		/// RangePeriod and RangeFactor both clamp negative inputs to 0.
		/// </summary>
		[Display(Name = "Range Period", Order = 0, GroupName = "Swing Bar Parameters")]
		public int RangePeriod
		{
			get { return nRangePeriod; } set { nRangePeriod = Math.Max(0, value); }
		}
		
		[Display(Name = "Range Factor", Order = 1, GroupName = "Swing Bar Parameters")]
		public double RangeFactor
		{
			get { return dRangeFactor; } set { dRangeFactor = Math.Max(0, value); }
		}
		
		/// <summary>
		/// XmlIgnore keeps the WPF brush out of saved settings; the string property below carries
		/// it instead.
		/// </summary>
		[XmlIgnore]	 		
		[Display(Name="Trend Up", Description="", Order=2, GroupName="Swing Bar Parameters")]
		public System.Windows.Media.Brush pBullBrush
		{ 
			get {return dxmBrushes["pBullBrush"].MediaBrush; }
			set {
				dxmBrushes["pBullBrush"].MediaBrush = value;
				SetOpacity("pBullBrush");
			}
		}
		
		/// <summary>
		/// Hidden from the property grid and used for persistence. Assigning it goes through
		/// pBullBrush, so a restored brush also gets SetOpacity applied.
		/// </summary>
		[Browsable(false)]		
		public string pBullBrushSerializable
		{
			get { return Serialize.BrushToString(pBullBrush); }
			set { pBullBrush = Serialize.StringToBrush(value); }
		}
		
		[XmlIgnore]
		[Display(Name="Down Trend", Description="", Order=3, GroupName="Swing Bar Parameters")]
		public System.Windows.Media.Brush pDownTrendBrush
		{ 
			get {return dxmBrushes["pDownTrendBrush"].MediaBrush; }
			set {
				dxmBrushes["pDownTrendBrush"].MediaBrush = value;
				SetOpacity("pDownTrendBrush");
			}
		}
		
		[Browsable(false)]		
		public string pDownTrendBrushSerializable
		{
			get { return Serialize.BrushToString(pDownTrendBrush); }
			set { pDownTrendBrush = Serialize.StringToBrush(value); }
		}	
		

		/// <summary>
		/// Values below 1 are raised to 1 before they reach NorreFen.
		/// </summary>
		[Display(ResourceType = typeof(Custom.Resource), Name = "Swing Strength", GroupName = "Swing", Order = 0)]
		[NinjaScriptProperty]
		public int SwingSize
		{
			get { return nSwingSize; }
			set { nSwingSize = Math.Max(1, value); }
		}				
		
		[XmlIgnore]	 		
		[Display(Name="Outline Color", Description="", Order=4, GroupName="Swing Bar Parameters")]
		public System.Windows.Media.Brush pOutlineBrush
		{ 
			get {return dxmBrushes["pOutlineBrush"].MediaBrush; }
			set {
				dxmBrushes["pOutlineBrush"].MediaBrush = value;
				SetOpacity("pOutlineBrush");
			}
		}

		[Browsable(false)]		
		public string pOutlineBrushSerializable
		{
			get { return Serialize.BrushToString(pOutlineBrush); }
			set { pOutlineBrush = Serialize.StringToBrush(value); }
		}				
		
		[XmlIgnore]	 		
		[Display(Name="Font Color", Description="", Order=5, GroupName="Swing Bar Parameters")]
		public System.Windows.Media.Brush pFontColor
		{ 
			get {return dxmBrushes["pFontColor"].MediaBrush; }
			set {
				dxmBrushes["pFontColor"].MediaBrush = value;			
			}
		}

		[Browsable(false)]		
		public string pFontColorSerializable
		{
			get { return Serialize.BrushToString(pFontColor); }
			set { pFontColor = Serialize.StringToBrush(value); }
		}				
				
		/// <summary>
		/// Pairs the user-facing WPF brush with the Direct2D brush built from it;
		/// OnRenderTargetChanged rebuilds DxBrush from MediaBrush.
		/// </summary>
		private class DXMediaMap
		{
			public SharpDX.Direct2D1.Brush DxBrush;
			public System.Windows.Media.Brush MediaBrush;
		}
		
		/// <summary>
		/// One closed polygon for DrawFigure, whose Color field holds a dxmBrushes key.
		/// </summary>
		private class SharpDXFigure
		{
			public Vector2[] Points;
			public string Color;
			
			public SharpDXFigure(Vector2[] points, string color)
			{
				Points = points;
				Color = color;
			}				
		}
		
		/// <summary>
		/// Keyed by property name and created in SetDefaults. The brush properties, SetOpacity,
		/// OnRenderTargetChanged, OnRender and DrawFigure all read it.
		/// </summary>
		private Dictionary<string, DXMediaMap> dxmBrushes;
		
		#endregion
	}
}
