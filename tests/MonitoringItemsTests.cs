/*
 * Drives the sensor catalogue pages through a signed-in Browser and checks each outcome twice: in
 * the returned HTML and in the database through Site.Sql. Each test creates a device with a random
 * name, adds sensors to it, posts tree selections and Ajax requests, and deletes the device in a
 * finally block. Node turns a node's text into the tree index that posted values carry. F builds
 * form fields from name/value pairs, and Count reads a COUNT query as a long. The WMI, SNMP and
 * internet-protocol tests run as admin, and the last test repeats the pages under a restricted
 * account to check that nothing changes.
 */
extern alias web;
using System;
using System.Net;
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
            // The pattern pairs each <li data-i="N"> with the text of the first link after it that
            // comes before any nested <li, so a node's own label is read and not a child's.
            // Matches come in document order, and the first one whose index exceeds after and
            // whose decoded text equals text wins. For example, with _Total at index 12,
            // Node(tree, "% Processor Time", 12) skips any match indexed 12 or lower.
            foreach (Match m in Regex.Matches(html, "<li data-i=\"(\\d+)\"[^>]*>(?:(?!<li ).)*?<a [^>]*>([^<]*)</a>", RegexOptions.Singleline))
            {
                int i = int.Parse(m.Groups[1].Value);
                // HtmlDecode lets callers pass plain text such as "% Processor Time" even where
                // the page encodes characters.
                if (i > after && WebUtility.HtmlDecode(m.Groups[2].Value) == text)
                    return i;
            }
            // Throwing instead of returning a default ends the test at the missing node, and the
            // message names the text and the bound.
            throw new Exception("no node " + text + " after " + after);
        }

        /// <summary>
        /// Reads the arguments as alternating names and values. A repeated name keeps its last
        /// value, and no arguments give an empty set. An odd count throws IndexOutOfRangeException
        /// at the final kv[i + 1].
        /// </summary>
        static Dictionary<string, string> F(params string[] kv)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i < kv.Length; i += 2)
                d[kv[i]] = kv[i + 1];
            return d;
        }

        /// <summary>
        /// The scalar comes back as an object, and Convert.ToInt64 makes it comparable with the
        /// long literals in the assertions.
        /// </summary>
        static long Count(string sql, params object[] values)
        {
            return Convert.ToInt64(Site.Sql(sql, values));
        }

        [Fact]
        public void WmiCountersAreAddedShownAndDeleted()
        {
            // An eight-hex-digit suffix from a new Guid keeps device names apart between runs; the
            // returned id is what the finally block deletes.
            int dev = Site.AddDevice("wmi-" + Guid.NewGuid().ToString("N").Substring(0, 8), "127.0.0.1");
            try
            {
                int sid = Site.AddSensor(dev, "Windows", "win");
                Browser b = new Browser("admin");
                b.Get("Sensor/Wmi/AddCounters.aspx?id=" + sid + "&name=win");
                // The tree is read from the LoadCatalog Ajax response, and the node indices used
                // below all come from it.
                string tree = b.Post(F(), "RadAjaxManager1", "LoadCatalog");
                Assert.Contains(">C:</a>", tree);   // an instance read from the WMI host
                // Each lookup is bounded by its instance node, so the counter under _Total and the
                // property under C: are picked even where other instances carry the same names.
                int cpu = Node(tree, "% Processor Time", Node(tree, "_Total"));
                int free = Node(tree, "Free Space", Node(tree, "C:"));
                int log = Node(tree, "System Log");
                // A counter under an instance shows its properties beside the tree.
                Assert.Contains("Share of time the processor runs non-idle threads", b.Post(F(), "CatalogTreeView", "c:" + cpu));
                // The indices after "||" are the checked nodes: the counter, the disk property and
                // the event log. Posting them with OK stores all three and leads to
                // MonitoringInfo.aspx.
                string page = b.Post(F("CatalogTreeView", "||" + cpu + "," + free + "," + log, "OKButton", "OK"));

                // Back on the catalogue: the three items, each of its kind, stored for the sensor.
                Assert.Contains("MonitoringInfo.aspx", b.Url.AbsolutePath);
                // Each kind lands in its own table: the counter in WmiHighPerf under a variable
                // combining counter and instance, the property in WmiProperty, and the log in
                // WmiEvent. Exactly one row each means nothing was stored twice.
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM WmiHighPerf WHERE s_id = @p0 AND perf_var = 'cpu_time__Total'", sid));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM WmiProperty WHERE s_id = @p0 AND prop_name = 'Free Space'", sid));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM WmiEvent WHERE s_id = @p0 AND evt_name = 'System Log'", sid));

                // The sensor licence disables adding and deleting here, and the page says so.
                Assert.Contains("id=\"LicenseErrorLabel\"", page);
                // The pattern allows other attributes between name and disabled, as long as name
                // comes first.
                Assert.Matches("name=\"AddButton\"[^>]*disabled", page);

                // A selected item shows its properties.
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "% Processor Time"));
                Assert.Contains("cpu_time__Total", page);
                Assert.Contains("Share of time the processor runs non-idle threads", page);
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "Free Space"));
                Assert.Contains("Free bytes of the disk", page);
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "System Log"));
                // The event item shows its kind in a table cell, not a description.
                Assert.Contains(">Event</td>", page);

                // Delete the selected event item, then refresh the catalogue.
                page = b.Post(F("CatalogTreeView", Node(page, "System Log") + "||"), "RadAjaxManager1", "DeleteItem");
                Assert.Equal(0L, Count("SELECT COUNT(*) FROM WmiEvent WHERE s_id = @p0", sid));
                // The catalogue is checked after a Refresh post, which must show the log gone and
                // the counter kept.
                page = b.Post(F("RefreshButton", "Refresh"));
                Assert.DoesNotContain(">System Log</a>", page);
                Assert.Contains(">% Processor Time</a>", page);
            }
            finally
            {
                // Only the DeviceMap row is deleted here, and this runs even when an assertion
                // failed midway.
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
            }
        }

        [Fact]
        public void SnmpGetsAndTrapFiltersAreAddedAndShown()
        {
            int dev = Site.AddDevice("snmp-" + Guid.NewGuid().ToString("N").Substring(0, 8), "127.0.0.1");
            try
            {
                // A "Linux" sensor on the same AddCounters page yields an SNMP catalogue, and OK
                // then leads to the SNMP MonitoringInfo page.
                int sid = Site.AddSensor(dev, "Linux", "lin");
                Browser b = new Browser("admin");
                b.Get("Sensor/Wmi/AddCounters.aspx?id=" + sid + "&name=lin");
                string tree = b.Post(F(), "RadAjaxManager1", "LoadCatalog");
                int uptime = Node(tree, "Uptime");
                // "Load" is looked up after the "Load Average" node, so the item inside that
                // folder is chosen.
                int load = Node(tree, "Load", Node(tree, "Load Average"));
                int trap = Node(tree, "Cold Start");
                b.Post(F("CatalogTreeView", "||" + uptime + "," + load + "," + trap, "OKButton", "OK"));
                Assert.Equal("/Sensor/Snmp/MonitoringInfo.aspx", b.Url.AbsolutePath);
                // Uptime and Load become two SnmpGet rows, and the Cold Start trap becomes one
                // SnmpTrapFilter row.
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM SnmpGet WHERE s_id = @p0", sid));
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM SnmpTrapFilter WHERE s_id = @p0", sid));

                // A managed switch's interfaces are walked from the same agent.
                int sw = Site.AddSensor(dev, "ManagedSwitch", "sw");
                // A second sensor of type ManagedSwitch on the same device lists its interfaces,
                // each labelled with a number in brackets.
                b.Get("Sensor/Wmi/AddCounters.aspx?id=" + sw + "&name=sw");
                Assert.Contains(">lo (1)</a>", b.Post(F(), "RadAjaxManager1", "LoadCatalog"));
                // Cancel, as OK, returns through Sensor/MonitoringInfo.aspx to the SNMP catalogue.
                string cancel = Regex.Match(b.Html, "location.href='([^']*)' \\+ location.search").Groups[1].Value;
                // The script appends the current query string to the cancel target, so the test
                // appends the same id and name itself and expects to end on the SNMP page.
                b.Get("Sensor/Wmi/" + cancel + "?id=" + sw + "&name=sw");
                Assert.Equal("/Sensor/Snmp/MonitoringInfo.aspx", b.Url.AbsolutePath);

                // A name with markup shows as text.
                Assert.Contains("/l&lt;in&gt;</span>", b.Get("Sensor/Snmp/MonitoringInfo.aspx?id=" + sid + "&name=l%3Cin%3E"));
                string page = b.Get("Sensor/Snmp/MonitoringInfo.aspx?id=" + sid + "&name=lin");
                // The Uptime item shows its object name, and the Cold Start trap shows its numeric
                // identifier.
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "Uptime"));
                Assert.Contains(">sysUpTime<", page);
                page = b.Post(F(), "CatalogTreeView", "c:" + Node(page, "Cold Start"));
                Assert.Contains("1.3.6.1.6.3.1.1.5.1", page);

                // The sensor licence refuses deleting: the page shows it and keeps the item.
                Assert.Contains("id=\"LicenseErrorLabel\"", page);
                Assert.Matches("name=\"DelButton\"[^>]*disabled", page);
                // The same DeleteItem request that removed the WMI event leaves both SnmpGet rows
                // in place on this page.
                b.Post(F("CatalogTreeView", Node(page, "Uptime") + "||"), "RadAjaxManager1", "DeleteItem");
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM SnmpGet WHERE s_id = @p0", sid));

                // The removal behind that check, from the catalogue AddCounters returns to (it
                // holds no licence check): the Traps folder and its filter go.
                page = b.Get("Sensor/Wmi/MonitoringInfo.aspx?id=" + sid + "&name=lin");
                // Selecting the Traps folder removes the trap filter under it, while the two gets
                // remain.
                b.Post(F("CatalogTreeView", Node(page, "Traps") + "||"), "RadAjaxManager1", "DeleteItem");
                Assert.Equal(0L, Count("SELECT COUNT(*) FROM SnmpTrapFilter WHERE s_id = @p0", sid));
                Assert.Equal(2L, Count("SELECT COUNT(*) FROM SnmpGet WHERE s_id = @p0", sid));
            }
            finally
            {
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
            }
        }

        [Fact]
        public void InetProChecksAreAddedEditedAndDeleted()
        {
            // Angle brackets in the device name test encoding; the later check compares against
            // WebUtility.HtmlEncode of this exact string.
            string devName = "inet<" + Guid.NewGuid().ToString("N").Substring(0, 8) + ">";
            int dev = Site.AddDevice(devName, "127.0.0.1");
            try
            {
                int sid = Site.AddSensor(dev, "InetPro", "ip");
                Browser b = new Browser("admin");
                string list = b.Get("Sensor/InetPro/MonitoringInfo.aspx?id=" + sid + "&name=ip");
                // The sensor licence disables adding, and the list says so; the check pages behind it stay open.
                Assert.Contains("id=\"LicenseErrorLabel\"", list);
                Assert.Matches("name=\"AddButton\"[^>]*disabled", list);
                // The DNS link is present with & written as &amp;, so the check pages are
                // reachable by address while adding from the list is disabled.
                Assert.Contains("DnsConfig.aspx?new=true&amp;sensor=" + sid, list);

                // New checks pass new=true with the sensor id; the edits below pass id instead.
                string q = "?new=true&sensor=" + sid + "&name=ip";
                // Loads a check page, fills the shared CommonConfig1 fields (name, address, scale
                // 7) on top of the page's own fields, and posts Apply. It writes into the caller's
                // dictionary.
                Action<string, string, Dictionary<string, string>> add = (page, name, fields) =>
                {
                    b.Get("Sensor/InetPro/" + page + q);
                    fields["CommonConfig1$NameTextBox"] = name;
                    fields["CommonConfig1$IpTextBox"] = "127.0.0.1";
                    fields["CommonConfig1$ScaleComboBox"] = "7";
                    fields["ApplyButton"] = "Apply";
                    b.Post(fields);
                };
                add("PINGConfig.aspx", "p1", F("DataSizeTextBox", "64"));
                add("PORTConfig.aspx", "smtp25", F("PortTextBox", "25", "GreetingCheckBox", "on", "GreetingTextBox", "220"));
                // HTTP and DNS skip add because their lists are first filled by separate Add
                // postbacks. The final Apply then posts only the remaining fields, so the page has
                // to keep the added entries between posts.
                b.Get("Sensor/InetPro/HTTPConfig.aspx" + q);
                b.Post(F("CookieTextBox", "lang=en", "AddCookieButton", "Add"));
                b.Post(F("CookieTextBox", "sid=YWJj=", "AddCookieButton", "Add"));
                b.Post(F("CommonConfig1$NameTextBox", "web", "CommonConfig1$IpTextBox", "127.0.0.1", "CommonConfig1$ScaleComboBox", "7",
                    "UrlTextBox", "/index.html", "PortTextBox", "80", "ReContainList", "yes", "ApplyButton", "Apply"));
                // The FTP password is posted but is later asserted absent from the stored config.
                add("FTPConfig.aspx", "ftp", F("SiteTextBox", "ftp.example.org", "PortTextBox", "21", "UserTextBox", "anon", "PwdTextBox", "pw1"));
                add("SMTPConfig.aspx", "mail", F("SmtpCheckBox", "on", "SenderTextBox", "a@example.org", "ReceiverTextBox", "b@example.org"));
                b.Get("Sensor/InetPro/DnsConfig.aspx" + q);
                b.Post(F("ATextBox", "www.example.org", "AAddButton", "Add"));
                b.Post(F("CommonConfig1$NameTextBox", "dns", "CommonConfig1$IpTextBox", "127.0.0.1", "CommonConfig1$ScaleComboBox", "7", "ApplyButton", "Apply"));
                add("DBMSConfig.aspx", "db", F("ConnStrTextBox", "DSN=mon", "SqlCheckBox", "on", "SqlTextBox", "SELECT 1", "CompareTextBox", "1"));
                // Each check page shows the device and sensor names as text.
                Browser other = new Browser("admin");
                foreach (string page in new[] { "HTTPConfig.aspx", "FTPConfig.aspx", "SMTPConfig.aspx", "DBMSConfig.aspx" })
                    Assert.Contains("(" + WebUtility.HtmlEncode(devName) + "/i&lt;p&gt;)",
                        other.Get("Sensor/InetPro/" + page + "?new=true&sensor=" + sid + "&name=i%3Cp%3E"));

                // Back on the list, which shows each check; each has its config and its type-7 rule.
                Assert.Contains("MonitoringInfo.aspx", b.Url.AbsolutePath);
                // Items read as protocol name plus instance name in brackets, and Dns keeps its
                // mixed case.
                foreach (string shown in new[] { "PING(p1)", "PORT(smtp25)", "HTTP(web)", "FTP(ftp)", "SMTP(mail)", "Dns(dns)", "DBMS(db)" })
                    Assert.Contains(">" + shown + "</a>", b.Html);
                // The join needs counter_id and rule_config both equal to the check's id,
                // counter_type 'internet' and rule_type 7. Seven checks must give exactly 7, one
                // rule each.
                Assert.Equal(7L, Count("SELECT COUNT(*) FROM InternetProtocol i JOIN Rule r ON r.counter_id = i.ip_id AND r.counter_type = 'internet' " +
                    "AND r.rule_type = 7 AND r.rule_config = CAST(i.ip_id AS CHAR) WHERE i.s_id = @p0", sid));
                // Looks up the stored XML by ip_instance, which holds the name typed into
                // NameTextBox.
                Func<string, string> config = name => (string)Site.Sql("SELECT ip_config FROM InternetProtocol WHERE s_id = @p0 AND ip_instance = @p1", sid, name);
                Assert.Contains("size=\"64\"", config("p1"));
                Assert.Contains("<greeting use=\"yes\" text=\"220\"", config("smtp25"));
                Assert.Contains("<cookie name=\"lang\" value=\"en\"", config("web"));
                // The cookie value keeps its trailing "=", so only the first "=" separates name
                // from value.
                Assert.Contains("<cookie name=\"sid\" value=\"YWJj=\"", config("web"));
                Assert.Contains("site=\"ftp.example.org\"", config("ftp"));
                Assert.DoesNotContain("pw1", config("ftp"));
                Assert.Contains("mailfrom=\"a@example.org\"", config("mail"));
                // DNS names are stored joined with a trailing ";".
                Assert.Contains("list=\"www.example.org;\"", config("dns"));
                Assert.Contains("text=\"SELECT 1\"", config("db"));

                // Edit: the stored values come back; the name is fixed; a change is saved.
                int ping = Convert.ToInt32(Site.Sql("SELECT ip_id FROM InternetProtocol WHERE s_id = @p0 AND ip_name = 'PING'", sid));
                string edit = b.Get("Sensor/InetPro/PINGConfig.aspx?id=" + ping + "&sensor=" + sid + "&name=ip");
                Assert.Contains("value=\"64\"", edit);
                Assert.Matches("name=\"CommonConfig1\\$NameTextBox\"[^>]*disabled", edit);
                // Only the data size and Apply are posted. The size becomes 128 and the rule count
                // stays 7, so an edit adds no rule.
                b.Post(F("DataSizeTextBox", "128", "ApplyButton", "Apply"));
                Assert.Contains("size=\"128\"", config("p1"));
                Assert.Equal(7L, Count("SELECT COUNT(*) FROM Rule WHERE s_id = @p0", sid));
                // An emptied connection string keeps the stored one.
                int dbms = Convert.ToInt32(Site.Sql("SELECT ip_id FROM InternetProtocol WHERE s_id = @p0 AND ip_name = 'DBMS'", sid));
                // The stored str attribute is captured before the edit so it can be compared
                // afterwards.
                string connStr = Regex.Match(config("db"), "str=\"[^\"]+\"").Value;
                b.Get("Sensor/InetPro/DBMSConfig.aspx?id=" + dbms + "&sensor=" + sid + "&name=ip");
                b.Post(F("ConnStrTextBox", "", "ApplyButton", "Apply"));
                Assert.Contains(connStr, config("db"));

                // Delete from the list.
                Match del = Regex.Match(b.Html, "__doPostBack\\(&#39;(ItemGrid\\$[^&]*)&#39;");
                Assert.True(del.Success, "delete link");
                b.Post(F(), del.Groups[1].Value);
                Assert.Equal(0L, Count("SELECT COUNT(*) FROM InternetProtocol WHERE ip_id = @p0", ping));
                // Deleting a check removes its rule too, leaving six checks and six rules.
                Assert.Equal(6L, Count("SELECT COUNT(*) FROM InternetProtocol WHERE s_id = @p0", sid));
                Assert.Equal(6L, Count("SELECT COUNT(*) FROM Rule WHERE s_id = @p0", sid));
                Assert.DoesNotContain(">PING(p1)</a>", b.Html);
            }
            finally
            {
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
            }
        }

        [Fact]
        public void ViewersSeeChecksAndItemsButChangeNothing()
        {
            string tag = Guid.NewGuid().ToString("N").Substring(0, 8);
            string account = "v" + tag;
            int dev = Site.AddDevice("view-" + tag, "127.0.0.1");
            // The account is inserted straight into WebAdmin with wr_id 3 and removed again in
            // finally.
            Site.Sql("INSERT INTO WebAdmin (wa_account, wa_name, wr_id, wt_id) VALUES (@p0, 'viewer', 3, 1)", account);
            try
            {
                int sid = Site.AddSensor(dev, "InetPro", "ip");
                // The check is inserted directly with a data size of 32, and LAST_INSERT_ID in the
                // same batch returns its id.
                int ip = Convert.ToInt32(Site.Sql("INSERT INTO InternetProtocol (s_id, ip_name, ip_var, ip_config, ip_instance, ip_host) " +
                    "VALUES (@p0, 'PING', 'PING_p', '<protocol name=\"ping\"><data size=\"32\"></data></protocol>', 'p', '127.0.0.1'); SELECT LAST_INSERT_ID()", sid));
                Browser b = new Browser(account);

                // The list hides the delete column from a viewer and ignores a posted delete.
                string admin = new Browser("admin").Get("Sensor/InetPro/MonitoringInfo.aspx?id=" + sid + "&name=ip");
                string target = Regex.Match(admin, "__doPostBack\\(&#39;(ItemGrid\\$[^&]*)&#39;").Groups[1].Value;
                string list = b.Get("Sensor/InetPro/MonitoringInfo.aspx?id=" + sid + "&name=ip");
                Assert.Contains(">PING(p)</a>", list);
                Assert.DoesNotContain("ItemGrid$", list);
                // Posting that target as the viewer must leave the row in place.
                b.Post(F(), target);
                Assert.Equal(1L, Count("SELECT COUNT(*) FROM InternetProtocol WHERE ip_id = @p0", ip));

                // A check page shows the stored values with Apply disabled.
                string edit = b.Get("Sensor/InetPro/PINGConfig.aspx?id=" + ip + "&sensor=" + sid + "&name=ip");
                Assert.Contains("value=\"32\"", edit);
                Assert.Matches("name=\"ApplyButton\"[^>]*disabled", edit);
                // The HTTP check is configured by administrators only.
                b.Get("Sensor/InetPro/HTTPConfig.aspx?new=true&sensor=" + sid + "&name=ip");
                Assert.EndsWith("RoleError.aspx", b.Url.AbsolutePath);

                // A viewer may look at a WMI catalogue but not add or delete.
                int win = Site.AddSensor(dev, "Windows", "win");
                Assert.Matches("name=\"DelButton\"[^>]*disabled", b.Get("Sensor/Wmi/MonitoringInfo.aspx?id=" + win + "&name=win"));
            }
            finally
            {
                // The device is deleted before the account that was created to view it.
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
                Site.Sql("DELETE FROM WebAdmin WHERE wa_account = @p0", account);
            }
        }
    }
}
