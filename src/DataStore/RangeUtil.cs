using System;
using System.Collections.Generic;

namespace TORVINIA.WELTENO.DataStore
{
	/// <summary>
	/// Names the monthly partitions of the collected values that a date range touches.
	/// </summary>
	public class RangeUtil
	{
		/// <summary>
		/// The months from beginDate to endDate as "yyyyMM", comma-separated ("200701,200702").
		/// </summary>
		public static string GetPartId(DateTime beginDate, DateTime endDate)
		{
			List<string> months = new List<string>();
			DateTime month = new DateTime(beginDate.Year, beginDate.Month, 1);
			do
			{
				months.Add(month.ToString("yyyyMM"));
				month = month.AddMonths(1);
			}
			while (month <= endDate);
			return string.Join(",", months.ToArray());
		}
	}
}
