/*
 * Builds one shared set of monitoring data and checks the report pages against it through a
 * scripted admin browser. ReportData writes a device with Windows, Linux and internet-protocol
 * sensors, counters with two readings each for today, a problem, event-log entries and a mail
 * alert. xUnit builds it once for ReportTests and disposes it after the class's last test. Each
 * test opens a report form, ticks a sensor or counter in the posted tree state and reads the
 * rendered page, or reads the Report table for the schedule wizard. All names carry a per-run tag,
 * so assertions match only this run's rows and cleanup can find them by prefix.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Welteno.Tests
{
    /// <summary>
    /// A device with a Windows, a Linux and an internet-protocol sensor, their counters with today's
    /// values, a problem and event-log entries: what the monitoring service would have written.
    /// </summary>
    public class ReportData : IDisposable
    {
        /// <summary>
        /// Eight hex characters of a fresh GUID; every device, sensor, problem, event, alert and
        /// schedule name starts with it, so Dispose can delete schedules with LIKE Tag + "%" and
        /// the Contains checks never match another run's rows.
        /// </summary>
        public readonly string Tag = "rpt" + Guid.NewGuid().ToString("N").Substring(0, 8);
        /// <summary>
        /// Narrow and Windows are both Windows sensors on the one device; tests tick only Windows
        /// and check that nothing from Narrow comes with it.
        /// </summary>
        public readonly int DeviceId, Narrow, Windows, Linux, InetPro, Ping, AlertId;

        /// <summary>
        /// Rows are written in dependency order: the device, then its sensors, then counters keyed
        /// by sensor id, then readings keyed by counter id.
        /// </summary>
        public ReportData()
        {
            DeviceId = Site.AddDevice(Tag, "127.0.0.1");
            // The angle brackets in this name let the problem report show that sensor names are
            // HTML-encoded.
            Narrow = Site.AddSensor(DeviceId, "Windows", Tag + "-<narrow>");
            Linux = Site.AddSensor(DeviceId, "Linux", Tag + "-linux");
            InetPro = Site.AddSensor(DeviceId, "InetPro", Tag + "-inet");
            // The reported Windows sensor's id holds the other one's, as 401 holds 40.
            Windows = Site.AddSensor(DeviceId, "Windows", Tag + "-win", Narrow * 10 + 1);
            // Each Windows counter gets two readings, one at 01:00 and one at 02:00 today; the
            // SysRes, ProcRes and NetRes reports tell them apart by name and by instance (_Total,
            // sqlservr, eth0, C:).
            Perf("% Processor Time", "cpu_time", "_Total", 10, 30);
            Perf("% Processor Time", "proc_cpu", "sqlservr", 5, 7);
            Perf("Working Set", "proc_ws", "sqlservr", 1000, 2000);
            Perf("Bytes Received/sec", "net_in", "eth0", 100, 200);
            Perf("Bytes Sent/sec", "net_out", "eth0", 300, 400);
            Perf("Bytes Total/sec", "net_total", "eth0", 400, 600);
            Perf("Available MBytes", "mem_avail", "", 512, 600);
            Perf("% Free Space", "disk_free", "C:", 40, 41);
            // The SNMP counters belong to the Linux sensor: Load feeds the load report, the octet
            // pair on eth1 feeds the port-traffic report, and Processes must stay out of the load
            // report.
            Snmp("Load", "load", "1 min", 0.5, 1.5);
            Snmp("Processes", "proc_count", "", 90, 95);
            Snmp("In Octets", "if_in_octets", "eth1", 1e6, 2e6);
            Snmp("Out Octets", "if_out_octets", "eth1", 3e6, 4e6);
            // Ping's id is kept so the counter-tree test can tick this one counter; the HTTP
            // counter beside it is the one that must then be left out.
            Ping = Id(Site.Sql("INSERT INTO InternetProtocol (s_id, ip_name, ip_var, ip_config, ip_unit) VALUES (@p0, 'PING', 'ping', '', 'ms'); SELECT LAST_INSERT_ID()", InetPro));
            Values("InternetProtocolValue", "ip_id", Ping, 12, 48);
            Values("InternetProtocolValue", "ip_id", Id(Site.Sql("INSERT INTO InternetProtocol (s_id, ip_name, ip_var, ip_config, ip_unit) VALUES (@p0, 'HTTP', 'http', '', 'ms'); SELECT LAST_INSERT_ID()", InetPro)), 70, 90);
            // The problem is stamped 03:00 today on the cpu_time variable of the reported sensor,
            // so it lands in today's daily range and counts against the processor samples.
            Site.Sql("INSERT INTO Problem (s_id, d_id, occur_time, problem_var, problem_desc) VALUES (@p0, @p1, CURDATE() + INTERVAL 3 HOUR, 'cpu_time', @p2)", Windows, DeviceId, Tag + " processor too busy");
            // One System log with two entries, types 1 and 3, so the event report's type filter
            // has one row to keep and one to drop.
            int evt = Id(Site.Sql("INSERT INTO WmiEvent (s_id, evt_name, evt_var, evt_logfile) VALUES (@p0, 'System Log', 'evt_system', 'System'); SELECT LAST_INSERT_ID()", Windows));
            Event(evt, 1, Tag + " disk failed");
            Event(evt, 3, Tag + " service started");
            // The alert is named Tag + "-mail" so the wizard's receiver list can be searched by
            // name; its id is what rp_alertids must hold.
            AlertId = Id(Site.Sql("INSERT INTO Alert (alert_name, alert_desc, alert_param, at_id) VALUES (@p0, '', '', 1); SELECT LAST_INSERT_ID()", Tag + "-mail"));
        }

        /// <summary>
        /// Turns the scalar that Site.Sql returns, here from LAST_INSERT_ID(), into an int.
        /// </summary>
        static int Id(object o) { return Convert.ToInt32(o); }

        void Values(string table, string key, int id, double first, double second)
        {
            // Times are built from CURDATE() on the database side, so the readings fall inside
            // "today" as the server sees it, the same day the tests post as BeginDate.
            Site.Sql("INSERT INTO " + table + " (" + key + ", collect_time, collect_value) VALUES (@p0, CURDATE() + INTERVAL 1 HOUR, @p1), (@p0, CURDATE() + INTERVAL 2 HOUR, @p2)", id, first, second);
        }

        /// <summary>
        /// Adds a counter to the Windows sensor with unit 'u' and then its two readings; instance
        /// may be empty, as for Available MBytes.
        /// </summary>
        void Perf(string name, string var, string instance, double first, double second)
        {
            int id = Id(Site.Sql("INSERT INTO WmiHighPerf (s_id, perf_name, perf_var, perf_instance, perf_unit) VALUES (@p0, @p1, @p2, @p3, 'u'); SELECT LAST_INSERT_ID()", Windows, name, var, instance));
            Values("WmiHighPerfValue", "hp_id", id, first, second);
        }

        /// <summary>
        /// Same as Perf, but for an SNMP counter on the Linux sensor.
        /// </summary>
        void Snmp(string name, string var, string instance, double first, double second)
        {
            int id = Id(Site.Sql("INSERT INTO SnmpGet (s_id, snmp_name, snmp_var, snmp_instance, snmp_unit) VALUES (@p0, @p1, @p2, @p3, 'u'); SELECT LAST_INSERT_ID()", Linux, name, var, instance));
            Values("SnmpGetValue", "sg_id", id, first, second);
        }

        /// <summary>
        /// The entry's own time is 04:00 today while collect_time is the moment of insertion; the
        /// source is 'Disk' for both entries, so only type and description tell them apart.
        /// </summary>
        void Event(int evt, int type, string desc)
        {
            Site.Sql("INSERT INTO WmiEventValue (evt_id, event_datetime, event_source, event_type, event_desc, collect_time) VALUES (@p0, CURDATE() + INTERVAL 4 HOUR, 'Disk', @p1, @p2, NOW())", evt, type, desc);
        }

        /// <summary>
        /// Runs once after all tests of the class; removing schedules by tag prefix also clears one
        /// left behind if the wizard test stops before its own delete.
        /// </summary>
        public void Dispose()
        {
            Site.Sql("DELETE FROM Report WHERE rp_name LIKE @p0", Tag + "%");
            Site.Sql("DELETE FROM Alert WHERE alert_id = @p0", AlertId);
            Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", DeviceId);
            // The next sensor takes the id after InetPro's, not after Windows': no id is used twice and ids don't grow tenfold a run.
            Site.Sql("ALTER TABLE Sensor AUTO_INCREMENT = " + (InetPro + 1));
        }
    }

    /// <summary>
    /// Every test gets the same ReportData instance, so tests read the fixture's rows but add only
    /// schedules, which the fixture's Dispose removes.
    /// </summary>
    public class ReportTests : IClassFixture<ReportData>
    {
        readonly ReportData data;

        /// <summary>
        /// xUnit passes in the shared fixture built for this class.
        /// </summary>
        public ReportTests(ReportData data)
        {
            this.data = data;
        }

        /// <summary>Ticks the sensor in the page's sensor tree: the tree's state field posts "selected|expanded|checked" node indexes.</summary>
        static Dictionary<string, string> Tick(Browser b, int sensorId, string treeName = "SelectSensorControl1$SensorTree", string value = null)
        {
            // With no value given, the pattern is the sensor id followed by an escaped pipe, so a
            // sensor with id 40 does not match a node whose value starts with 401.
            Match node = Regex.Match(b.Html, "data-i=\"(\\d+)\" data-v=\"" + (value ?? sensorId + "\\|"));
            Assert.True(node.Success, "sensor " + sensorId + " not in the tree");
            // Empty selected and expanded parts, then the found node index as the only checked
            // node; e.g. node 7 gives "||7".
            return new Dictionary<string, string> { { treeName, "||" + node.Groups[1].Value } };
        }

        /// <summary>Opens a report form, ticks the sensor, asks for today's daily report and returns the viewer's page.</summary>
        string Report(string form, int sensorId, Dictionary<string, string> extra = null, string counter = null)
        {
            // A fresh admin browser for each report, so no state from an earlier post carries
            // over.
            Browser b = new Browser("admin");
            b.Get("Report/" + form);
            // With a counter pattern the form's counter tree is ticked instead of its sensor tree;
            // the pattern is a regex fragment, so its pipes must come escaped.
            Dictionary<string, string> fields = counter == null ? Tick(b, sensorId) : Tick(b, sensorId, "SelectCounterControl1$CounterTree", counter);
            fields["ReportType"] = "ReportTypeButton1";
            // The date is formatted yyyy-MM-dd; since the fixture's readings are stamped on
            // today's date, a daily report begun today covers all of them.
            fields["BeginDate"] = DateTime.Today.ToString("yyyy-MM-dd");
            fields["OkButton"] = "Show report";
            // Extra fields are copied last, so they can add fields or override any of the ones set
            // above.
            if (extra != null)
                foreach (KeyValuePair<string, string> f in extra)
                    fields[f.Key] = f.Value;
            return b.Post(fields);
        }

        /// <summary>
        /// Without an id the list links every report form with its sensor mask; with a sensor id it
        /// keeps only the forms for that sensor's family.
        /// </summary>
        [Fact]
        public void CatalogueListsReportsForAllSensorsAndForOneSensor()
        {
            Browser b = new Browser("admin");
            string all = b.Get("Report/ReportList.aspx");
            Assert.Contains("href=\"Common/PerfCounterForm.aspx?sensormask=Windows\"", all);
            Assert.Contains("Snmp/LoadAvForm.aspx?sensormask=Linux", all);
            Assert.Contains("InetPro/RttForm.aspx?sensormask=InetPro", all);
            Assert.Contains("Common/PortTransForm.aspx?sensormask=ManagedSwitch", all);

            string one = b.Get("Report/SensorReport.aspx?id=" + data.Windows + "&sensor=" + data.Tag + "-win");
            Assert.Contains("Reports of " + data.Tag + " / " + data.Tag + "-win", one);
            // The ampersand between query parameters is checked in its HTML-encoded form, as it
            // appears in the href.
            Assert.Contains("Windows/EventForm.aspx?sensormask=Windows&amp;id=" + data.Windows, one);
            Assert.DoesNotContain("LoadAvForm", one);
        }

        [Fact]
        public void CounterReportsChartEachCounterOfTheChosenSensors()
        {
            // The chart title joins device, sensor, counter name and instance with " / ", and
            // Working Set shows that each ticked counter gets its own chart.
            string perf = Report("Common/PerfCounterForm.aspx?sensormask=Windows", data.Windows);
            Assert.Contains(data.Tag + " / " + data.Tag + "-win / % Processor Time (_Total)", perf);
            Assert.Contains("30.00", perf);   // the counter's maximum
            Assert.Contains("Working Set (sqlservr)", perf);

            // Ping's readings are 12 and 48, so the maximum is 48.00 and the average (12 + 48) / 2
            // = 30.00.
            string rtt = Report("InetPro/RttForm.aspx?sensormask=InetPro", data.InetPro);
            Assert.Contains(data.Tag + "-inet / PING", rtt);
            Assert.Contains("48.00", rtt);
            Assert.Contains("30.00", rtt);    // the average of 12 and 48
            Assert.Contains(data.Tag + "-inet / HTTP", rtt);

            // From the sensor's own report list: the counters ticked in its counter tree.
            string one = Report("InetPro/RttForm.aspx?sensormask=InetPro&id=" + data.InetPro, data.InetPro, counter: "counter\\|" + data.Ping + "\\|");
            // Only the ticked Ping counter is charted, even though the HTTP counter belongs to the
            // same sensor.
            Assert.Contains(data.Tag + "-inet / PING", one);
            Assert.DoesNotContain(data.Tag + "-inet / HTTP", one);
            // The line runs to the 2 o'clock reading, the day's slot 20 of 250.
            Assert.Equal(new[] { 21 }, Site.LinePoints(one));
        }

        [Fact]
        public void SensorReportsChartTheCountersOfTheirFamily()
        {
            // The load report for the Linux sensor shows the Load counter and leaves out the other
            // SNMP counter, Processes.
            string load = Report("Snmp/LoadAvForm.aspx?sensormask=Linux", data.Linux);
            Assert.Contains(data.Tag + " / " + data.Tag + "-linux", load);
            Assert.Contains("Load (1 min)", load);
            Assert.DoesNotContain("Processes", load);

            // Two lines of 21 points each, one for the in-octet and one for the out-octet counter
            // on eth1.
            string port = Report("Common/PortTransForm.aspx?sensormask=Linux", data.Linux);
            Assert.Contains("Octets in", port);
            Assert.Contains("eth1", port);
            Assert.Equal(new[] { 21, 21 }, Site.LinePoints(port));

            // The report query parameter picks the counter family: SysRes takes the _Total
            // processor and disk counters.
            string sys = Report("Windows/ResForm.aspx?sensormask=Windows&report=SysRes", data.Windows);
            Assert.Contains("% Processor Time (_Total)", sys);
            Assert.Contains("% Free Space (C:)", sys);
            Assert.Contains("Samples: 2, good: 1, poor: 1", sys);   // two processor samples, one problem

            // ProcRes takes the per-process instances only, so the _Total processor counter must
            // not appear.
            string proc = Report("Windows/ResForm.aspx?sensormask=Windows&report=ProcRes", data.Windows);
            Assert.Contains("% Processor Time (sqlservr)", proc);
            Assert.Contains("Working Set (sqlservr)", proc);
            Assert.DoesNotContain("(_Total)", proc);

            // NetRes shows received and sent bytes but not the Bytes Total/sec counter on the same
            // instance.
            string net = Report("Windows/ResForm.aspx?sensormask=Windows&report=NetRes", data.Windows);
            Assert.Contains("Bytes Received/sec (eth0)", net);
            Assert.Contains("Bytes Sent/sec (eth0)", net);
            Assert.DoesNotContain("Bytes Total/sec", net);
        }

        [Fact]
        public void ProblemAndEventReportsListTheirRows()
        {
            // The PcCheckBox field is posted checked; the fixture's 03:00 problem appears both in
            // the by-hour summary and as its own description.
            string problems = Report("Common/ProblemForm.aspx?sensormask=Windows", data.Windows, extra: new Dictionary<string, string> { { "PcCheckBox", "on" } });
            Assert.Contains("Problems by hour", problems);
            Assert.Contains(data.Tag + " processor too busy", problems);
            // A sensor named with markup is shown as text.
            Assert.Contains(data.Tag + " / " + data.Tag + "-&lt;narrow&gt;", Report("Common/ProblemForm.aspx?sensormask=Windows", data.Narrow));

            // Without a type filter both fixture entries, types 1 and 3, are listed.
            string events = Report("Windows/EventForm.aspx?sensormask=Windows", data.Windows, extra: new Dictionary<string, string> { { "PcCheckBox", "on" } });
            Assert.Contains(data.Tag + " disk failed", events);
            Assert.Contains(data.Tag + " service started", events);

            // The type filter: index 1 of the type list is Error.
            string errors = Report("Windows/EventForm.aspx?sensormask=Windows", data.Windows, extra: new Dictionary<string, string> { { "PcCheckBox", "on" }, { "EventTypeCombo", "1" } });
            // With index 1 posted, only the type 1 entry stays.
            Assert.Contains(data.Tag + " disk failed", errors);
            Assert.DoesNotContain(data.Tag + " service started", errors);
        }

        [Fact]
        public void ScheduleIsCreatedEditedAndDeletedThroughTheWizard()
        {
            // The schedule name starts with the fixture's tag, so the fixture's Dispose deletes it
            // if this test stops early.
            string name = data.Tag + "-sch";
            Browser b = new Browser("admin");
            b.Get("Report/ReportSchWizard.aspx?action=new");
            // Step one posts name and description; each later step posts only its own fields plus
            // its Next button.
            b.Post(new Dictionary<string, string> { { "TextBoxName", name }, { "TextBoxDesc", "nightly" }, { "ButtonNext1", "Next" } });
            // Posting the sensor combo as the event target reloads step two with that sensor
            // type's reports.
            b.Post(new Dictionary<string, string> { { "RadComboBoxSensor", "1" } }, "RadComboBoxSensor");   // Windows
            // The option value for the System resources report is read from the page instead of
            // being fixed in the test.
            Match report = Regex.Match(b.Html, "<option value=\"(\\d+)\"[^>]*>System resources<");
            b.Post(new Dictionary<string, string> { { "RadComboBoxReport", report.Groups[1].Value }, { "ButtonNext2", "Next" } });
            // Step three reuses Tick on the wizard's sensor tree; ReportTypeButton2 is the choice
            // the schedule list later shows as Weekly.
            Dictionary<string, string> step3 = Tick(b, data.Windows);
            step3["ReportType"] = "ReportTypeButton2";
            step3["ButtonNext3"] = "Next";
            b.Post(step3);
            // The receiver option is found by the fixture alert's name, then added with the Add
            // button before Finish.
            Match recv = Regex.Match(b.Html, "<option value=\"(\\d+)\"[^>]*>" + data.Tag + "-mail<");
            b.Post(new Dictionary<string, string> { { "RecvComboBox", recv.Groups[1].Value }, { "ReportType", "ReportTypeButton2" }, { "AddButton", "Add" } });
            // ReportType is posted again on each later step, since only the fields posted here are
            // sent.
            b.Post(new Dictionary<string, string> { { "ReportType", "ReportTypeButton2" }, { "ButtonSubmit", "Finish" } });

            // Finish redirects to the schedule list, which shows the new name and its type.
            Assert.Contains("ReportSchList.aspx", b.Url.ToString());
            Assert.Contains(name, b.Html);
            Assert.Contains("Weekly", b.Html);
            // The schedule's row id also appears inside its stored URL as sensorlist, checked on
            // the next lines.
            string id = Convert.ToString(Site.Sql("SELECT rp_id FROM Report WHERE rp_name = @p0", name));
            string url = (string)Site.Sql("SELECT rp_url FROM Report WHERE rp_id = @p0", id);
            // reporttype=2 in the URL matches the ReportTypeButton2 choice made in step three.
            Assert.EndsWith("/Report/Windows/SysResReport.aspx?sensorlist=" + id + "&reporttype=2", url);
            // Receivers are stored as ids, each followed by a semicolon; one receiver gives "id;".
            Assert.Equal(data.AlertId + ";", Site.Sql("SELECT rp_alertids FROM Report WHERE rp_id = @p0", id));

            // The schedule's own URL opens the report for its sensors.
            string shown = new Browser("admin").Get(url.Substring(url.IndexOf("Report/")) + "&begin=" + DateTime.Today.ToString("yyyy-MM-dd"));
            // The URL is cut to start at "Report/" so the test browser can request it, with
            // today's date as begin.
            Assert.Contains("% Processor Time (_Total)", shown);

            b.Get("Report/ReportSchWizard.aspx?action=modify&id=" + id);
            Assert.Contains("value=\"nightly\"", b.Html);
            // A modify that posts only the description and Finish keeps the sensor list that was
            // saved before.
            b.Post(new Dictionary<string, string> { { "TextBoxDesc", "weekly digest" }, { "ButtonSubmit", "Finish" } });
            Assert.Equal("weekly digest", Site.Sql("SELECT rp_desc FROM Report WHERE rp_id = @p0", id));
            // The sensors are kept as XML with one s_id element per ticked sensor; the closing tag
            // keeps Narrow's id from matching inside Windows' id.
            string sensors = (string)Site.Sql("SELECT rp_value FROM Report WHERE rp_id = @p0", id);
            Assert.Contains("<s_id>" + data.Windows + "</s_id>", sensors);
            Assert.DoesNotContain("<s_id>" + data.Narrow + "</s_id>", sensors);
            Assert.Contains("weekly digest", b.Html);

            // Saved with no sensor ticked, the schedule still opens for modify.
            b.Get("Report/ReportSchWizard.aspx?action=modify&id=" + id);
            // A tree state of "||" has no checked node, so the schedule is saved with an empty
            // sensor list.
            b.Post(new Dictionary<string, string> { { "SelectSensorControl1$SensorTree", "||" }, { "ButtonSubmit", "Finish" } });
            Assert.Equal("<Sensors />", Site.Sql("SELECT rp_value FROM Report WHERE rp_id = @p0", id));
            // The modify page must still render from that empty list and show the saved
            // description.
            Assert.Contains("value=\"weekly digest\"", b.Get("Report/ReportSchWizard.aspx?action=modify&id=" + id));
            b.Get("Report/ReportSchList.aspx");

            // The lazy, tempered match stays inside the schedule's own table row and takes the
            // first postback target after its name; the quote may appear raw or as &#39;.
            Match delete = Regex.Match(b.Html, name + "(?:(?!</tr>).)*?__doPostBack\\((?:'|&#39;)([^'&]+)", RegexOptions.Singleline);
            Assert.True(delete.Success, "no delete link");
            // Posting with no fields and that target runs the row's delete command.
            b.Post(new Dictionary<string, string>(), delete.Groups[1].Value);
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM Report WHERE rp_id = @p0", id));
            // The WebTemp table is checked with the same id, so a delete must clear the row there
            // too.
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM WebTemp WHERE wt_id = @p0", id));
            Assert.DoesNotContain(name, b.Html);
        }
    }
}
