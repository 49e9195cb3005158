/*
 * Draws chart lines for a table of counters, one per row, across the report term. For each row,
 * the "type" column picks the range query that reads the counter's collected values between the
 * two dates; rows of any other type are skipped. The resource chart controls pass in a counter
 * table and their own term, and get the chart's titles, axes and series filled in.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Telerik.WebControls;
using TORVINIA.WELTENO.DataStore;

/// <summary>
/// Draws the counters a Report* counter procedure returns (type, id, instance, unit, name) as one
/// line each over the report's term, as the sibling report chart controls do; used by the Windows
/// system, process and network resource chart controls.
/// </summary>
public static class ReportCounterChart
{
    public static void Draw(RadChart chart, string title, DataTable counters, int reportType, DateTime beginDate, DateTime endDate)
    {
        chart.Titles[0].Text = title;
        chart.Series.Clear();
        // The report type chooses the tick spacing in OLE Automation date units, where 1.0 is a
        // day: type 1 gives 2/24, a tick every two hours across a day; type 2 gives a tick a day;
        // any other type gives one every two days.
        chart.XAxis.ValueFormat = reportType == 1 ? ChartValueFormat.ShortTime : ChartValueFormat.ShortDate;
        chart.XAxis.AddRange(beginDate.ToOADate(), endDate.ToOADate(), reportType == 1 ? 2.0 / 24.0 : reportType == 2 ? 1.0 : 2.0);
        chart.YAxis.AutoScale = true;

        // The connection is not opened here, and every query in the loop shares it.
        SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
        int colorIndex = 0;
        foreach (DataRow counter in counters.Rows)
        {
            int id = (int)counter["id"];
            DataSet values;
            switch ((string)counter["type"])
            {
                case "highperf": values = Sosp.WmiHighPerfValueSelectRange(conn, id, beginDate, endDate); break;
                case "property": values = Sosp.WmiPropertyValueSelectRange(conn, id, beginDate, endDate); break;
                case "snmpget": values = Sosp.SnmpGetValueSelectRange(conn, id, beginDate, endDate); break;
                case "internet": values = Sosp.InternetProtocolValueSelectRange(conn, id, beginDate, endDate); break;
                // Inside the switch, continue moves on to the next counter row, so an unknown type
                // adds no series and uses up no colour.
                default: continue;
            }

            ChartSeries series = new ChartSeries();
            string instance = (string)counter["instance"];
            // With an empty instance, the name is shown alone; name "Total" with instance "0"
            // becomes "Total (0)".
            series.Name = instance.Length == 0 ? (string)counter["name"] : string.Format("{0} ({1})", counter["name"], instance);
            series.Type = ChartSeriesType.Line;
            series.PointMark = ChartPointMark.None;
            series.Appearance.MainColor = ChartUtil.GetColor(colorIndex++);
            // Each drawn counter overwrites the axis label, so the axis shows the unit of the last
            // counter drawn.
            chart.YAxis.Label.Text = (string)counter["unit"];
            foreach (DataRow value in values.Tables[0].Rows)
            {
                ChartSeriesItem item = new ChartSeriesItem();
                item.XValue = ((DateTime)value["collect_time"]).ToOADate();
                // The unboxing cast only accepts a double in collect_value; any other stored type
                // throws.
                item.YValue = (double)value["collect_value"];
                series.Items.Add(item);
            }
            chart.AddChartSeries(series);
        }
    }
}
