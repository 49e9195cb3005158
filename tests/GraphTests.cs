/*
 * Exercises the counter graph pages end to end through a scripted browser against a live database:
 * a sensor's chart, one counter's chart, saved graphs and the live graph. Each test builds a fresh
 * Data fixture, which inserts a device, a sensor, two counters and fixed readings around today,
 * and deletes its rows on dispose. The tests drive pages with Get and Post and pull form state out
 * of the returned HTML with the Input, Checked, Target and NameOf helpers. Assertions then check
 * both the rendered markup and the rows the pages wrote back to the database.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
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
            /// <summary>
            /// A random eight-hex-digit tag prefixes every name the fixture creates. This keeps
            /// runs from colliding and lets Dispose find its rows by prefix.
            /// </summary>
            public readonly string Tag = "gr" + Guid.NewGuid().ToString("N").Substring(0, 8);
            public readonly int Device, Sensor, Ping, Port;

            /// <summary>
            /// Ping gets five readings and Port gets two. Only the three Ping readings at 1, 2 and
            /// 3 o'clock fall inside today's range, so Ping's expected statistics are min 10, max
            /// 30 and average (10+30+20)/3 = 20. Port's are 5, 7 and 6.
            /// </summary>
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

            /// <summary>
            /// Removes saved graphs whose names start with the tag, the per-test account
            /// (AddOwnAccount uses the tag as its account name) and the device map row.
            /// </summary>
            public void Dispose()
            {
                Site.Sql("DELETE g FROM CounterGraph g WHERE g.gp_name LIKE @p0", Tag + "%");
                Site.Sql("DELETE FROM WebAdmin WHERE wa_account = @p0", Tag);
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", Device);
            }
        }

        /// <summary>
        /// Finds the input tag with exactly this name and returns its HTML-decoded value attribute.
        /// It returns "" when the tag has no value attribute and fails the test when the tag is
        /// missing.
        /// </summary>
        static string Input(string html, string name)
        {
            Match m = Regex.Match(html, "<input[^>]*name=\"" + Regex.Escape(name) + "\"[^>]*>");
            Assert.True(m.Success, "no input " + name);
            Match v = Regex.Match(m.Value, "value=\"([^\"]*)\"");
            return v.Success ? WebUtility.HtmlDecode(v.Groups[1].Value) : "";
        }

        /// <summary>Tree state that checks the nodes whose values start with the given prefixes.</summary>
        static string Checked(string html, params string[] values)
        {
            List<string> idx = new List<string>();
            foreach (string v in values)
            {
                // The pattern is not closed after the value, so it matches by prefix. Callers end
                // counter values with "|" so that counter 5 cannot match the node for counter 55.
                Match m = Regex.Match(html, "<li data-i=\"(\\d+)\" data-v=\"" + Regex.Escape(v));
                Assert.True(m.Success, "no tree node " + v);
                idx.Add(m.Groups[1].Value);
            }
            // The tree's posted state is two empty leading fields followed by the comma-separated
            // indexes of the checked nodes, for example "||3,4".
            return "||" + string.Join(",", idx);
        }


        /// <summary>The postback target of the first link after anchor whose text is the given one.</summary>
        static string Target(string html, string anchor, string text)
        {
            // The search starts at the anchor's position, so when several rows carry the same link
            // text the link belongs to the first row after the anchor.
            int at = html.IndexOf(anchor);
            Assert.True(at >= 0, "no " + anchor);
            // The postback argument may be quoted with ' or its HTML-encoded form &#39;. The link
            // text must follow the closing > of the tag directly.
            Match m = new Regex("__doPostBack\\((?:'|&#39;)([^'&]+)(?:'|&#39;)[^>]*>" + Regex.Escape(text) + "<").Match(html, at);
            Assert.True(m.Success, "no link " + text + " after " + anchor);
            return m.Groups[1].Value;
        }

        /// <summary>The name of the first input whose name ends with the given one.</summary>
        static string NameOf(string html, string suffix)
        {
            // Inputs inside naming containers get prefixed names, and matching on the suffix
            // recovers the full posted name of the first such input.
            Match m = Regex.Match(html, "name=\"([^\"]*" + Regex.Escape(suffix) + ")\"");
            Assert.True(m.Success, "no input " + suffix);
            return m.Groups[1].Value;
        }

        /// <summary>
        /// Date pickers and query strings take dates in yyyy-MM-dd form.
        /// </summary>
        static string Today { get { return DateTime.Today.ToString("yyyy-MM-dd"); } }

        [Fact]
        public void SensorGraphChartsChosenCountersAndChangesAScale()
        {
            using (Data d = new Data())
            {
                // A sensor named with markup is shown as text.
                Site.Sql("UPDATE Sensor SET sensor_name = @p1 WHERE s_id = @p0", d.Sensor, d.Tag + "-<s>");
                Browser b = new Browser("admin");
                b.Get("View/Graph/SensorGraph.aspx?id=" + d.Sensor);
                // The sensor name is expected HTML-encoded in the "device / sensor" heading.
                Assert.Contains(d.Tag + " / " + d.Tag + "-&lt;s&gt;", b.Html);
                b.Post(new Dictionary<string, string> {
                    { "SelectCounter$CounterTree", Checked(b.Html, "counter|" + d.Ping + "|") },
                    { "BeginDatePicker", Today }, { "EndDatePicker", Today }, { "DrawButton", "Draw" } });
                // Only Ping is checked, so only Ping's link, identified by value=id&amp;, appears.
                // Port's link is absent.
                Assert.Contains("<svg", b.Html);
                // The 3 o'clock reading is the day's slot 31: the area runs to it.
                Assert.Equal(new[] { 32 }, Site.LinePoints(b.Html));
                Assert.Contains("PING", b.Html);
                Assert.Contains("value=" + d.Ping + "&amp;", b.Html);
                Assert.DoesNotContain("value=" + d.Port + "&amp;", b.Html);
                // Minimum, maximum and average of the day's raw values.
                Assert.Matches("<td>10\\.00</td><td>30\\.00</td><td>20\\.00</td>", b.Html);

                // ScaleParamTextBox names the counter as "type|id", and the ScaleMenu postback
                // argument picks the new scale. The assertions expect argument 8 to store 10 and
                // to show ">10.0<".
                b.Post(new Dictionary<string, string> { { "CounterChart$ScaleParamTextBox", "internet|" + d.Ping } },
                    "CounterChart$ScaleMenu", "8");
                Assert.Equal(10.0, Convert.ToDouble(Site.Sql("SELECT ip_scale FROM InternetProtocol WHERE ip_id = @p0", d.Ping)));
                Assert.Contains(">10.0<", b.Html);

                // A manager of monitor type Own draws its own device's sensor.
                Site.AddOwnAccount(d.Tag, 2, d.Device);
                // A second browser logs in as the per-test account, so the admin session is
                // untouched.
                Browser own = new Browser(d.Tag);
                own.Get("View/Graph/SensorGraph.aspx?id=" + d.Sensor);
                own.Post(new Dictionary<string, string> {
                    { "SelectCounter$CounterTree", Checked(own.Html, "counter|" + d.Ping + "|") },
                    { "BeginDatePicker", Today }, { "EndDatePicker", Today }, { "DrawButton", "Draw" } });
                Assert.Contains("<svg", own.Html);
            }
        }
        [Fact]
        public void CounterGraphShowsMinMaxAverageAndAutoscales()
        {
            using (Data d = new Data())
            {
                Browser b = new Browser("admin");
                // The end date is tomorrow, which covers all of today. The 1000 readings from
                // yesterday noon and tomorrow midnight must both stay out, or the maximum would
                // read 1000.
                b.Get("View/Graph/CounterGraph.aspx?type=internet&value=" + d.Ping + "&begin=" + Today + "&end=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd"));
                Assert.Contains(d.Tag + " / " + d.Tag + "-s / PING", b.Html);
                Assert.Matches("MinLabel\">10\\.00<", b.Html);
                Assert.Matches("MaxLabel\">30\\.00<", b.Html);
                Assert.Matches("AvgLabel\">20\\.00<", b.Html);
                Assert.Equal(new[] { 32 }, Site.LinePoints(b.Html));
                // The scale label shows the stored scale of 2. The "ms x 2" unit caption appears
                // only while autoscale is on.
                Assert.Contains("ScaleLabel\">2.0<", b.Html);
                Assert.DoesNotContain("ms x 2", b.Html);
                // Turning autoscale on changes the unit caption but leaves the average at 20.00,
                // so the statistics stay unscaled.
                b.Post(new Dictionary<string, string> { { "AutoScaleCheckBox", "on" } }, "AutoScaleCheckBox");
                Assert.Contains("ms x 2", b.Html);
                Assert.Matches("AvgLabel\">20\\.00<", b.Html);
                // Posting without the checkbox field clears it, because an unchecked box sends
                // nothing.
                b.Post(new Dictionary<string, string>(), "AutoScaleCheckBox");
                Assert.DoesNotContain("ms x 2", b.Html);

                // A scale in the address overrides the stored one; a one-day range that is not a
                // whole day draws nothing and leaves the statistics at zero.
                b.Get("View/Graph/CounterGraph.aspx?type=internet&value=" + d.Ping + "&begin=" + Today + "&end=" + Today + "&scale=0.5");
                Assert.Contains("ScaleLabel\">0.5<", b.Html);
                // With begin equal to end no reading falls in the range, so the maximum stays at
                // its zero default.
                Assert.Matches("MaxLabel\">0\\.00<", b.Html);
            }
        }

        [Fact]
        public void NonNumericPropertyIsNotCharted()
        {
            using (Data d = new Data())
            {
                // The two property rows differ only in prop_value_type. The page is expected to
                // drop Caption and to chart Handles.
                int text = Convert.ToInt32(Site.Sql("INSERT INTO WmiProperty (s_id, prop_name, prop_value_type) VALUES (@p0, 'Caption', 8); SELECT LAST_INSERT_ID()", d.Sensor));
                int num = Convert.ToInt32(Site.Sql("INSERT INTO WmiProperty (s_id, prop_name, prop_value_type) VALUES (@p0, 'Handles', 3); SELECT LAST_INSERT_ID()", d.Sensor));
                Browser b = new Browser("admin");
                string range = "&begin=" + Today + "&end=" + DateTime.Today.AddDays(1).ToString("yyyy-MM-dd");
                b.Get("View/Graph/CounterGraph.aspx?type=property&value=" + text + range);
                Assert.DoesNotContain("Caption", b.Html);
                b.Get("View/Graph/CounterGraph.aspx?type=property&value=" + num + range);
                Assert.Contains("Handles", b.Html);
            }
        }

        [Fact]
        public void SelectionIsSavedAsANamedGraph()
        {
            using (Data d = new Data())
            {
                Browser b = new Browser("admin");
                b.Get("View/Graph/SensorGraph.aspx?id=" + d.Sensor);
                // Both counters are checked, and the save button hands the selection to the next
                // step under a key in GuidTextBox.
                b.Post(new Dictionary<string, string> {
                    { "SelectCounter$CounterTree", Checked(b.Html, "counter|" + d.Ping + "|", "counter|" + d.Port + "|") },
                    { "AddGraphButton", "Save as graph" } });
                string key = Input(b.Html, "GuidTextBox");
                // The key from the previous page identifies the pending selection for AddToList.
                b.Get("View/Graph/AddToList.aspx?id=" + key + "&name=x");
                b.Post(new Dictionary<string, string> { { "TextBoxName", d.Tag + "-saved" }, { "TextBoxDesc", "two checks" }, { "ApplyButton", "Save" } });
                // The saved graph must carry the entered name and description and be linked to the
                // admin account through WebAdminGraph.
                object graph = Site.Sql("SELECT g.gp_id FROM CounterGraph g JOIN WebAdminGraph w ON w.gp_id = g.gp_id " +
                    "JOIN WebAdmin a ON a.wa_id = w.wa_id WHERE g.gp_name = @p0 AND g.gp_desc = 'two checks' AND a.wa_account = 'admin'", d.Tag + "-saved");
                Assert.NotNull(graph);
                Assert.Equal(2L, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM CounterGraphInetp WHERE gp_id = @p0 AND ip_id IN (@p1, @p2)", graph, d.Ping, d.Port)));
                // Each line keeps its counter's scale.
                Assert.Equal(2.0, Convert.ToDouble(Site.Sql("SELECT gp_scale FROM CounterGraphInetp WHERE gp_id = @p0 AND ip_id = @p1", graph, d.Ping)));

                // The selection is used once: saving again under the same key makes no second graph.
                b.Post(new Dictionary<string, string> { { "TextBoxName", d.Tag + "-again" }, { "ApplyButton", "Save" } });
                Assert.Null(Site.Sql("SELECT gp_id FROM CounterGraph WHERE gp_name = @p0", d.Tag + "-again"));
            }
        }

        [Fact]
        public void LiveGraphRefreshesAndItsIntervalChanges()
        {
            using (Data d = new Data())
            {
                // The live graph reads back 12.5 hours: the day's fixed values would fall in it at some hours.
                Site.Sql("DELETE FROM InternetProtocolValue WHERE ip_id = @p0", d.Ping);
                // The only Ping reading left is ten minutes old, so the first update list holds
                // just 42.
                d.Value(d.Ping, DateTime.Now.AddMinutes(-10), 42);
                Browser b = new Browser("admin");
                b.Get("View/Graph/SensorGraph.aspx?id=" + d.Sensor);
                b.Post(new Dictionary<string, string> {
                    { "SelectCounter$CounterTree", Checked(b.Html, "counter|" + d.Ping + "|") }, { "RealtimeButton", "Live graph" } });
                // The live graph button returns an id for the selection in RtGraphIdTextBox, and
                // RealtimeGraph.aspx needs that id.
                string id = Input(b.Html, "RtGraphIdTextBox");
                Assert.NotEqual("", id);

                b.Get("View/Graph/RealtimeGraph.aspx?id=" + id + "&sid=" + d.Sensor + "&title=t");
                // The client script registers each line with the counter id, its type, a
                // "name-device" title and the unit.
                Assert.Contains("AddGraph(" + d.Ping + ", 'internet', 'PING-" + d.Tag + "', 'ms'", b.Html);
                // cpUpdateData carries "counterId,value" pairs with two decimals.
                Assert.Equal(d.Ping + ",42.00", Input(b.Html, "cpUpdateData"));
                // A browser asking for German, whose decimal separator is a comma, gets the same list.
                Browser de = new Browser("admin") { Language = "de-DE" };
                // The expected list keeps "42.00" with a period even under de-DE, so the value
                // format does not follow the request's culture.
                Assert.Equal(d.Ping + ",42.00", Input(de.Get("View/Graph/RealtimeGraph.aspx?id=" + id + "&sid=" + d.Sensor + "&title=t"), "cpUpdateData"));
                // The sensor collects every 300 s, so the page refreshes every 60 s.
                Assert.Contains("RadStub.timer('RadAjaxTimer1', 60000", b.Html);

                d.Value(d.Ping, DateTime.Now.AddSeconds(-5), 43);
                // cpLastTime is set one minute back, so the 42 reading from ten minutes ago is
                // older and only the 43 reading from five seconds ago comes back.
                b.Post(new Dictionary<string, string> { { "cpUpdateData", "" }, { "cpLastTime", DateTime.Now.AddMinutes(-1).ToString("yyyy/MM/dd HH:mm:ss") } },
                    "RadAjaxTimer1", "tick");
                Assert.Equal(d.Ping + ",43.00", Input(b.Html, "cpUpdateData"));

                // The assertion expects choosing update option 2 to reset the timer to 30000 ms.
                b.Post(new Dictionary<string, string> { { "UpdateComboBox", "2" } }, "UpdateComboBox");
                Assert.Contains("RadStub.timer('RadAjaxTimer1', 30000", b.Html);
            }
        }

        [Fact]
        public void GraphsAreListedCreatedRenamedAndDeleted()
        {
            using (Data d = new Data())
            {
                Browser b = new Browser("admin");
                b.Get("View/Graph/RegGraphList.aspx");
                // The New graph link is the first one after the GraphGrid anchor, and following it
                // opens a name and description form.
                b.Post(new Dictionary<string, string>(), Target(b.Html, "GraphGrid", "New graph"));
                b.Post(new Dictionary<string, string> {
                    { NameOf(b.Html, "NameTextBox"), d.Tag + "-new" }, { NameOf(b.Html, "DescTextBox"), "d1" }, { NameOf(b.Html, "OkButton"), "OK" } });
                // The join checks that the new graph is linked to an account and not left as an
                // orphan row.
                object graph = Site.Sql("SELECT g.gp_id FROM CounterGraph g JOIN WebAdminGraph w ON w.gp_id = g.gp_id WHERE g.gp_name = @p0", d.Tag + "-new");
                Assert.NotNull(graph);
                Assert.Contains(d.Tag + "-new", b.Html);

                // The trailing quote ends the id, so graph 12 cannot match the row of graph 123.
                string row = "RegGraph.aspx?id=" + graph + "'";
                b.Post(new Dictionary<string, string>(), Target(b.Html, row, "Edit"));
                b.Post(new Dictionary<string, string> {
                    { NameOf(b.Html, "NameTextBox"), d.Tag + "-renamed" }, { NameOf(b.Html, "DescTextBox"), "d2" }, { NameOf(b.Html, "OkButton"), "OK" } });
                Assert.Equal(d.Tag + "-renamed", Site.Sql("SELECT gp_name FROM CounterGraph WHERE gp_id = @p0", graph));
                Assert.Contains(d.Tag + "-renamed", b.Html);

                b.Post(new Dictionary<string, string>(), Target(b.Html, row, "Delete"));
                // Delete must remove the CounterGraph row itself, and the row's link must leave
                // the list.
                Assert.Null(Site.Sql("SELECT gp_id FROM CounterGraph WHERE gp_id = @p0", graph));
                Assert.DoesNotContain(row, b.Html);
            }
        }

        [Fact]
        public void SavedGraphTakesCountersLosesOneAndChangesALine()
        {
            using (Data d = new Data())
            {
                // The graph is inserted directly and linked to admin through WebAdminGraph.
                // Without that link the pages refuse it, as the last test shows.
                int graph = Convert.ToInt32(Site.Sql("INSERT INTO CounterGraph (gp_name) VALUES (@p0); SELECT LAST_INSERT_ID()", d.Tag + "-g"));
                Site.Sql("INSERT INTO WebAdminGraph (wa_id, gp_id) SELECT wa_id, @p0 FROM WebAdmin WHERE wa_account = 'admin'", graph);
                Browser b = new Browser("admin");

                // Add both checks through the sensor/counter picker: open the sensor, tick them.
                b.Get("View/Graph/RegAddCounter_fx.aspx?id=" + graph);
                // The picker's tree first lists sensors. The sensor node's index is needed to
                // expand it.
                Match sensor = Regex.Match(b.Html, "<li data-i=\"(\\d+)\" data-v=\"sensor\\|" + d.Sensor + "\\|");
                Assert.True(sensor.Success);
                // A postback with "e:" plus the node index expands that sensor, so its counter
                // nodes exist in the next page and can be checked.
                b.Post(new Dictionary<string, string>(), "SelectSensorCounter$SensorCounterTree", "e:" + sensor.Groups[1].Value);
                b.Post(new Dictionary<string, string> {
                    { "SelectSensorCounter$SensorCounterTree", Checked(b.Html, "counter|" + d.Ping + "|", "counter|" + d.Port + "|") }, { "ApplyButton", "Add" } });
                Assert.Equal(2L, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM CounterGraphInetp WHERE gp_id = @p0", graph)));

                b.Get("View/Graph/RegGraph.aspx?id=" + graph + "&begin=" + Today + "&end=" + Today);
                Assert.Contains(d.Tag + "-g", b.Html);
                // Both lines' statistics show for the today-to-today range on this page, unlike
                // the single counter page above.
                Assert.Matches("<td>10\\.00</td><td>30\\.00</td><td>20\\.00</td>", b.Html);
                Assert.Matches("<td>5\\.00</td><td>7\\.00</td><td>6\\.00</td>", b.Html);
                // Each line runs to its last reading's slot: 3 o'clock is slot 31, 2 o'clock slot 20.
                Assert.Equal(new[] { 32, 21 }, Site.LinePoints(b.Html));

                // A line's scale and colour, in the pop-up.
                int pingLine = Convert.ToInt32(Site.Sql("SELECT cgi_id FROM CounterGraphInetp WHERE gp_id = @p0 AND ip_id = @p1", graph, d.Ping));
                // The pop-up gets its own browser so b keeps the graph page's state.
                Browser pop = new Browser("admin");
                pop.Get("View/Graph/RegScaleColor_fx.aspx?type=internet&id=" + pingLine);
                Assert.Contains("PING", pop.Html);
                pop.Post(new Dictionary<string, string> { { "ScaleComboBox", "9" }, { "ColorPicker$ColorTextBox", "#0000FF" }, { "ApplyButton", "Apply" } });
                // The assertions expect combo option 9 to store a scale of 100.
                Assert.Equal(100.0, Convert.ToDouble(Site.Sql("SELECT gp_scale FROM CounterGraphInetp WHERE cgi_id = @p0", pingLine)));
                // The colour is stored as an integer with the red and blue bytes swapped relative
                // to the #RRGGBB text, so #0000FF is stored as 0xFF0000.
                Assert.Equal(0xFF0000, Convert.ToInt32(Site.Sql("SELECT gp_linecolor FROM CounterGraphInetp WHERE cgi_id = @p0", pingLine)));

                // Remove the port check from the graph.
                b.Get("View/Graph/RegGraph.aspx?id=" + graph + "&begin=" + Today + "&end=" + Today);
                // Reloading the graph page shows the blue colour back in #RRGGBB form.
                Assert.Contains("background:#0000FF", b.Html);
                // Port's row is found by its value=id&amp; link, and its Remove postback is the
                // first one after it.
                b.Post(new Dictionary<string, string>(), Target(b.Html, "value=" + d.Port + "&amp;", "Remove"));
                Assert.Equal(0L, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM CounterGraphInetp WHERE gp_id = @p0 AND ip_id = @p1", graph, d.Port)));
                Assert.DoesNotContain("value=" + d.Port + "&amp;", b.Html);
            }
        }

        [Fact]
        public void SomeoneElsesGraphIsRefused()
        {
            using (Data d = new Data())
            {
                // No WebAdminGraph row links this graph to admin, so opening it should redirect to
                // the role error page.
                int graph = Convert.ToInt32(Site.Sql("INSERT INTO CounterGraph (gp_name) VALUES (@p0); SELECT LAST_INSERT_ID()", d.Tag + "-other"));
                Browser b = new Browser("admin");
                b.Get("View/Graph/RegGraph.aspx?id=" + graph);
                Assert.Contains("RoleError.aspx", b.Url.ToString());

                // Its own graph opens; a postback to the other's address is refused too.
                int own = Convert.ToInt32(Site.Sql("INSERT INTO CounterGraph (gp_name) VALUES (@p0); SELECT LAST_INSERT_ID()", d.Tag + "-mine"));
                Site.Sql("INSERT INTO WebAdminGraph (wa_id, gp_id) SELECT wa_id, @p0 FROM WebAdmin WHERE wa_account = 'admin'", own);
                // A fresh browser is used because the old one ended on the error page.
                b = new Browser("admin");
                Assert.Contains(d.Tag + "-mine", b.Get("View/Graph/RegGraph.aspx?id=" + own));
                // Rewriting the form's address sends the next postback, with valid page state from
                // the owned graph, to the other graph's id. The ownership check must apply to
                // postbacks as well as to the first request.
                b.Html = b.Html.Replace("RegGraph.aspx?id=" + own, "RegGraph.aspx?id=" + graph);
                b.Post(new Dictionary<string, string> { { "ApplyButton", "Apply" } });
                Assert.Contains("RoleError.aspx", b.Url.ToString());
            }
        }
    }
}
