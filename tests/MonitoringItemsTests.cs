extern alias web;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Welteno.Tests
{
    /// <summary>
    /// The monitoring items of each sensor kind: WMI and SNMP item catalogues, adding live
    /// counters, and the internet-protocol checks.
    /// </summary>
    public class MonitoringItemsTests
    {
        /// <summary>The tree index (data-i) of the first node with this text after index "after".</summary>
        static int Node(string html, string text, int after = -1)
        {
            foreach (Match m in Regex.Matches(html, "<li data-i=\"(\\d+)\"[^>]*>(?:(?!<li ).)*?<a [^>]*>([^<]*)</a>", RegexOptions.Singleline))
            {
                int i = int.Parse(m.Groups[1].Value);
                if (i > after && System.Web.HttpUtility.HtmlDecode(m.Groups[2].Value) == text)
                    return i;
            }
            throw new Exception("no node " + text + " after " + after);
        }

        static Dictionary<string, string> F(params string[] kv)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2)
                d[kv[i]] = kv[i + 1];
            return d;
        }

        static long Count(string sql, params object[] values)
        {
            return Convert.ToInt64(Site.Sql(sql, values));
        }

        [Fact]
        public void WmiCountersAreAddedShownAndDeleted()
        {
            int dev = Site.AddDevice("wmi-" + Guid.NewGuid().ToString("N").Substring(0, 8), "127.0.0.1");
            try
            {
                int sid = Site.AddSensor(dev, "Windows", "win");
                Browser b = new Browser("admin");
                b.Get("Sensor/Wmi/AddCounters.aspx?id=" + sid + "&name=win");
                string tree = b.Post(F(), "RadAjaxManager1", "LoadCatalog");
                Assert.Contains(">C:</a>", tree);   // an instance read from the WMI host
                int cpu = Node(tree, "% Processor Time", Node(tree, "_Total"));
                int free = Node(tree, "Free Space", Node(tree, "C:"));
                int log = Node(tree, "System Log");
                string page = b.Post(F("CatalogTreeView", "||" + cpu + "," + free + "," + log, "OKButton", "OK"));

                // Back on the catalogue: the three items, each of its kind, stored for the sensor.
                Assert.Contains("MonitoringInfo.aspx", b.Url.AbsolutePath);
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM WmiHighPerf WHERE s_id = @p0 AND perf_var = 'cpu_time__Total'", sid));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM WmiProperty WHERE s_id = @p0 AND prop_name = 'Free Space'", sid));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM WmiEvent WHERE s_id = @p0 AND evt_name = 'System Log'", sid));

                // The sensor licence disables adding and deleting here, and the page says so.
                Assert.Contains("id=\"LicenseErrorLabel\"", page);
                Assert.Matches("name=\"AddButton\"[^>]*disabled", page);

                // A selected item shows its properties.
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "% Processor Time"));
                Assert.Contains("cpu_time__Total", page);
                Assert.Contains("Share of time the processor runs non-idle threads", page);
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "Free Space"));
                Assert.Contains("Free bytes of the disk", page);
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "System Log"));
                Assert.Contains(">Event</td>", page);

                // Delete the selected event item, then refresh the catalogue.
                page = b.Post(F("CatalogTreeView", Node(page, "System Log") + "||"), "RadAjaxManager1", "DeleteItem");
                Assert.Equal(0L, Count("SELECT COUNT(*) FROM WmiEvent WHERE s_id = @p0", sid));
                page = b.Post(F("RefreshButton", "Refresh"));
                Assert.DoesNotContain(">System Log</a>", page);
                Assert.Contains(">% Processor Time</a>", page);
            }
            finally
            {
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
            }
        }

        [Fact]
        public void SnmpGetsAndTrapFiltersAreAddedAndShown()
        {
            int dev = Site.AddDevice("snmp-" + Guid.NewGuid().ToString("N").Substring(0, 8), "127.0.0.1");
            try
            {
                int sid = Site.AddSensor(dev, "Linux", "lin");
                Browser b = new Browser("admin");
                b.Get("Sensor/Wmi/AddCounters.aspx?id=" + sid + "&name=lin");
                string tree = b.Post(F(), "RadAjaxManager1", "LoadCatalog");
                int uptime = Node(tree, "Uptime");
                int load = Node(tree, "Load", Node(tree, "Load Average"));
                int trap = Node(tree, "Cold Start");
                b.Post(F("CatalogTreeView", "||" + uptime + "," + load + "," + trap, "OKButton", "OK"));
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM SnmpGet WHERE s_id = @p0", sid));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM SnmpTrapFilter WHERE s_id = @p0", sid));

                // A managed switch's interfaces are walked from the same agent.
                int sw = Site.AddSensor(dev, "ManagedSwitch", "sw");
                b.Get("Sensor/Wmi/AddCounters.aspx?id=" + sw + "&name=sw");
                Assert.Contains(">lo (1)</a>", b.Post(F(), "RadAjaxManager1", "LoadCatalog"));

                string page = b.Get("Sensor/Snmp/MonitoringInfo.aspx?id=" + sid + "&name=lin");
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "Uptime"));
                Assert.Contains(">sysUpTime<", page);
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "Cold Start"));
                Assert.Contains("1.3.6.1.6.3.1.1.5.1", page);

                // The sensor licence refuses deleting: the page shows it and keeps the item.
                Assert.Contains("id=\"LicenseErrorLabel\"", page);
                Assert.Matches("name=\"DelButton\"[^>]*disabled", page);
                b.Post(F("CatalogTreeView", Node(page, "Uptime") + "||"), "RadAjaxManager1", "DeleteItem");
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM SnmpGet WHERE s_id = @p0", sid));

                // The removal behind that check, from the catalogue AddCounters returns to (it
                // holds no licence check): the Traps folder and its filter go.
                page = b.Get("Sensor/Wmi/MonitoringInfo.aspx?id=" + sid + "&name=lin");
                b.Post(F("CatalogTreeView", Node(page, "Traps") + "||"), "RadAjaxManager1", "DeleteItem");
                Assert.Equal(0L, Count("SELECT COUNT(*) FROM SnmpTrapFilter WHERE s_id = @p0", sid));
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM SnmpGet WHERE s_id = @p0", sid));
            }
            finally
            {
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
            }
        }
    }
}
