/*
 * Supplies chart settings for a date range and a fixed colour palette for drawing curves.
 * GetCounterChartInfo picks an axis value format and an x-axis step from the whole number of days
 * between two dates. GetColor and GetColorRgb map any non-negative index onto the palette by
 * wrapping around it.
 */
using System;
using System.Data.SqlClient;
using System.Drawing;
using Telerik.WebControls;

/// <summary>
/// Chart utility functions
/// </summary>
public class ChartUtil
{
    // ============== Static data part ===============
    // color pallette used for drawing curves
    private static Color[] colors = {
			  Color.Red
			, Color.Green
			, Color.Blue
			, Color.Lime
			, Color.Teal
			, Color.Aqua
			, Color.Navy
			, Color.Purple
			, Color.Fuchsia
			, Color.Maroon
			, Color.Olive
			, Color.Yellow
			, Color.White
			, Color.Silver
			, Color.Gray
			, Color.Black
			, Color.DarkOliveGreen
			, Color.DarkGreen
			, Color.DarkSlateGray
			, Color.SlateGray
			, Color.DarkBlue
			, Color.MidnightBlue
			, Color.Indigo
			, Color.DarkMagenta
			, Color.Brown
			, Color.DarkRed
			, Color.Sienna
			, Color.SaddleBrown
			, Color.DarkGoldenrod
			, Color.Beige
			, Color.Honeydew
			, Color.DimGray
			, Color.YellowGreen
			, Color.SeaGreen
			, Color.CadetBlue
			, Color.SteelBlue
			, Color.RoyalBlue
			, Color.BlueViolet
			, Color.DarkOrchid
			, Color.DeepPink
			, Color.RosyBrown
			, Color.Crimson
			, Color.DarkOrange
			, Color.BurlyWood
			, Color.DarkKhaki
			, Color.LightYellow
			, Color.Azure
			, Color.LightGray
			, Color.Chartreuse
			, Color.LimeGreen
			, Color.MediumAquamarine
			, Color.DarkTurquoise
			, Color.CornflowerBlue
			, Color.MediumSlateBlue
			, Color.Orchid
			, Color.HotPink
			, Color.LightCoral
			, Color.Tomato
			, Color.Orange
			, Color.Bisque
			, Color.Khaki
			, Color.Cornsilk
			, Color.Linen
			, Color.WhiteSmoke
			, Color.PaleGreen
			, Color.SpringGreen
			, Color.Aquamarine
			, Color.PowderBlue
			, Color.LightSkyBlue
			, Color.LightSteelBlue
			, Color.Plum
			, Color.Pink
			, Color.LightSalmon
			, Color.Wheat
			, Color.Moccasin
			, Color.AntiqueWhite
			, Color.LemonChiffon
			, Color.FloralWhite
			, Color.Snow
			, Color.AliceBlue
    };

	/// <summary>
	/// Result holder filled by GetCounterChartInfo; both fields keep their defaults when that
	/// method returns false.
	/// </summary>
	public class CounterChartInfo
	{
		/// <summary>
		/// Date format used for axis labels; the shorter ranges include hours and minutes, the
		/// longer ones show only the date.
		/// </summary>
		public ChartValueFormat vFormat;
		/// <summary>
		/// Step between x-axis labels, chosen per span bucket in GetCounterChartInfo.
		/// </summary>
		public double xRangeStep;
	}
	
	public ChartUtil()
	{
	}
	
	/// <summary>
	/// Get the chart info for monitoring a counter item
	/// </summary>
	public static bool GetCounterChartInfo(DateTime beginDate, DateTime endDate, out CounterChartInfo info)
	{
		// Created before the span check so the out parameter is assigned on the false path too.
		info = new CounterChartInfo();
		
		TimeSpan span = endDate.Subtract(beginDate);
		// Days counts whole days only and drops the rest, so 36 hours gives 1 and 23 hours gives
		// 0.
		int spanDay = span.Days;
		// Less than one whole day, or an endDate before beginDate, returns false and leaves info
		// at its defaults.
		if (spanDay <= 0)
		{
			return false;
		}
		else if (spanDay <= 1)
		{
			info.vFormat = ChartValueFormat.TwoYTwoMTwoDHTwoM;
			info.xRangeStep = 0.08333333333333333;
		}
		else if (spanDay <= 2)
		{
			info.vFormat = ChartValueFormat.TwoYTwoMTwoDHTwoM;
			info.xRangeStep = 0.16666666666666666;
		}
		else if (spanDay <= 7)
		{
			info.vFormat = ChartValueFormat.TwoYTwoMTwoD;
			info.xRangeStep = 1;
		}
		else if (spanDay <= 15)
		{
			// Buckets are checked in rising order, so a 10-day span misses the 7-day test and
			// lands here with a step of 1.
			info.vFormat = ChartValueFormat.TwoYTwoMTwoD;
			info.xRangeStep = 1;
		}
		else if (spanDay <= 31)
		{
			info.vFormat = ChartValueFormat.TwoYTwoMTwoD;
			info.xRangeStep = 2;
		}
		else
		{
			// Any span over 31 days, however long, gets a step of 3.
			info.vFormat = ChartValueFormat.TwoYTwoMTwoD;
			info.xRangeStep = 3;
		}
		return true;
	}
	
	/// <summary>
	/// Get color by index
	/// </summary>
	public static Color GetColor(int index)
	{
		// The palette has 80 entries, so index 83 wraps to 3 and gives Lime. A negative index
		// leaves a negative remainder, and the array access then throws.
		return colors[index % colors.GetLength(0)];
	}

    public static int GetColorRgb(int index)
    {
        // Same wrapping as GetColor, but the colour is packed into one ARGB int; named colours are
        // fully opaque, so the top byte is 0xFF and the int is negative.
        return colors[index % colors.GetLength(0)].ToArgb();
    }
}
