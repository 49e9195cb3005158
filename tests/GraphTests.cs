using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Web;
using Xunit;

namespace Welteno.Tests
{
    /// <summary>
    /// Counter graphs: a sensor's chart, one counter's chart, the live graph and saved graphs.
    /// Counter values are written by the monitoring service, so the tests insert them.
    /// </summary>
    public class GraphTests
    {
        /// <summary>A device with an InetPro sensor and two checks with values today.</summary>
        class Data : IDisposable
        {
            public readonly string Tag = "gr" + Guid.NewGuid().ToString("N").Substring(0, 8);
            public readonly int Device, Sensor, Ping, Port;

            public Data()
            {
                Device = Site.AddDevice(Tag, "127.0.0.1");
                Sensor = Site.AddSensor(Device, "InetPro", Tag + "-s");
                Ping = Item("PING", 2);
                Port = Item("PORT", 1);
                DateTime day = DateTime.Today;
                Value(Ping, day.AddDays(-1).AddHours(12), 1000);   // before the range: left out
                Value(Ping, day.AddHours(1), 10);
                Value(Ping, day.AddHours(2), 30);
                Value(Ping, day.AddHours(3), 20);
                Value(Ping, day.AddDays(1), 1000);                 // the range ends before tomorrow
                Value(Port, day.AddHours(1), 5);
                Value(Port, day.AddHours(2), 7);
            }

            public int Item(string name, double scale)
            {
                return Convert.ToInt32(Site.Sql("INSERT INTO InternetProtocol (s_id, ip_name, ip_var, ip_config, ip_unit, ip_scale) " +
                    "VALUES (@p0, @p1, @p1, '', 'ms', @p2); SELECT LAST_INSERT_ID()", Sensor, name, scale));
            }

            public void Value(int item, DateTime time, double value)
            {
                Site.Sql("INSERT INTO InternetProtocolValue (ip_id, collect_time, collect_value) VALUES (@p0, @p1, @p2)", item, time, value);
            }

            public void Dispose()
            {
                Site.Sql("DELETE g FROM CounterGraph g WHERE g.gp_name LIKE @p0", Tag + "%");
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", Device);
            }
        }

        static string Input(string html, string name)
        {
            Match m = Regex.Match(html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            Assert.True(m.Success, "no input " + name);
            Match v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
            return v.Success ? HttpUtility.HtmlDecode(v.Groups[1].Value) : "";
        }

        /// <summary>Tree state that checks the nodes whose values start with the given prefixes.</summary>
        static string Checked(string html, params string[] values)
        {
            List<string> idx = new List<string>();
            foreach (string v in values)
            {
                Match m = Regex.Match(html, "<li data-i=\"(\\d+)\" data-v=\"" + Regex.Escape(v));
                Assert.True(m.Success, "no tree node " + v);
                idx.Add(m.Groups[1].Value);
            }
            return "||" + string.Join(",", idx);
        }

        static string Today { get { return DateTime.Today.ToString("yyyy-MM-dd"); } }

        [Fact]
        public void SensorGraphChartsChosenCountersAndChangesAScale()
        {
            using (Data d = new Data())
            {
                Browser b = new Browser("admin");
                b.Get("View/Graph/SensorGraph.aspx?id=" + d.Sensor);
                Assert.Contains(d.Tag + " / " + d.Tag + "-s", b.Html);
                b.Post(new Dictionary<string, string> {
                    { "SelectCounter$CounterTree", Checked(b.Html, "counter|" + d.Ping + "|") },
                    { "BeginDatePicker", Today }, { "EndDatePicker", Today }, { "DrawButton", "Draw" } });
                Assert.Contains("<svg", b.Html);
                Assert.Contains("PING", b.Html);
                Assert.Contains("value=" + d.Ping + "&amp;", b.Html);
                Assert.DoesNotContain("value=" + d.Port + "&amp;", b.Html);
                // Minimum, maximum and average of the day's raw values.
                Assert.Matches("<td>10\\.00</td><td>30\\.00</td><td>20\\.00</td>", b.Html);

                b.Post(new Dictionary<string, string> { { "CounterChart$ScaleParamTextBox", "internet|" + d.Ping } },
                    "CounterChart$ScaleMenu", "8");
                Assert.Equal(10.0, Convert.ToDouble(Site.Sql("SELECT ip_scale FROM InternetProtocol WHERE ip_id = @p0", d.Ping)));
                Assert.Contains(">10.0<", b.Html);
            }
        }
    }
}
