/*
 * Drives the problem, event and action-log pages of the running site through Browser, asserting on
 * the returned HTML. Each test seeds its own rows with SQL inside a Rows fixture, and every name
 * and description starts with that fixture's Tag, so assertions and description filters match only
 * those rows. Submit rebuilds a WebForms postback from the last page's text boxes and selects, so
 * filters set in one post carry into the next. Option turns an item value into the option index a
 * combo posts.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using Xunit;

namespace Welteno.Tests
{
    /// <summary>
    /// Problem, event and action-log views. Their rows are written by the monitoring service, so
    /// each test inserts its own with SQL, under a device and sensor of its own.
    /// </summary>
    public class ViewTests
    {
        /// <summary>Two devices, each with a Windows sensor, and rows the service would write.</summary>
        class Rows : IDisposable
        {
            /// <summary>
            /// Clock ticks modulo 100000000 give at most eight digits; for example, ticks ending in
            /// 0012345678 give v12345678, since the leading zeros drop.
            /// </summary>
            public readonly string Tag = "v" + DateTime.Now.Ticks % 100000000;
            /// <summary>
            /// Rule belongs to Sensor alone, yet every Problem and Action row uses it as ar_id,
            /// whichever sensor that row names.
            /// </summary>
            public readonly int Device, Sensor, Device2, Sensor2, Rule;
            /// <summary>
            /// These are the ids returned by DeviceMap inserts, which the code also uses as each
            /// row's d_id; Dispose deletes them in list order.
            /// </summary>
            readonly List<int> _maps = new List<int>();
            readonly List<string> _accounts = new List<string>();

            public Rows()
            {
                Device = Site.AddDevice(Tag + "a", "127.0.0.1");
                Device2 = Site.AddDevice(Tag + "b", "127.0.0.1");
                _maps.Add(Device);
                _maps.Add(Device2);
                Sensor = Site.AddSensor(Device, "Windows", Tag + "sa");
                Sensor2 = Site.AddSensor(Device2, "Windows", Tag + "sb");
                // Of this rule, the tests use only its name, which the problem detail page must
                // show.
                Rule = Convert.ToInt32(Site.Sql("INSERT INTO Rule (s_id, rule_name, rule_type, rule_config, rule_script) " +
                    "VALUES (@p0, @p1, 4, '', 'if cpu > 90') ; SELECT LAST_INSERT_ID()", Sensor, Tag + "rule"));
            }

            /// <summary>
            /// occur_time is now less daysAgo days and one more hour. So daysAgo 0 falls an hour
            /// back, inside a 7-day window, and daysAgo 30 falls outside 7 days but inside 60.
            /// reviewed 1 stores a row already reviewed, and the problem id is returned.
            /// </summary>
            public int Problem(int sensor, int device, string desc, int daysAgo = 0, int reviewed = 0)
            {
                return Convert.ToInt32(Site.Sql("INSERT INTO Problem (s_id, d_id, ar_id, occur_time, problem_var, problem_desc, reviewed) " +
                    "VALUES (@p0, @p1, @p2, NOW() - INTERVAL @p3 DAY - INTERVAL 1 HOUR, 'cpu', @p4, @p5); SELECT LAST_INSERT_ID()",
                    sensor, device, Rule, daysAgo, desc, reviewed));
            }

            /// <summary>
            /// Writes a WmiEvent row naming the log twice, then a WmiEventValue row under it timed
            /// like Problem. It returns the value row's id, which the event list's detail link
            /// carries as evtvid.
            /// </summary>
            public int Event(int sensor, string log, int type, string desc, int daysAgo = 0)
            {
                int evt = Convert.ToInt32(Site.Sql("INSERT INTO WmiEvent (s_id, evt_name, evt_logfile) VALUES (@p0, @p1, @p1); SELECT LAST_INSERT_ID()", sensor, log));
                // The C# literal holds two backslashes, which MySQL string escaping reads as one,
                // so the stored user is NT AUTHORITY\SYSTEM.
                return Convert.ToInt32(Site.Sql("INSERT INTO WmiEventValue (evt_id, event_datetime, event_source, event_category, event_type, " +
                    "event_user, event_computer, event_desc, collect_time) VALUES (@p0, NOW() - INTERVAL @p1 DAY - INTERVAL 1 HOUR, 'src', '', @p2, " +
                    "'NT AUTHORITY\\\\SYSTEM', 'host1', @p3, NOW()); SELECT LAST_INSERT_ID()", evt, daysAgo, type, desc));
            }

            /// <summary>
            /// Timed half an hour back less daysAgo days; status defaults to 1, and the
            /// failing-script row passes 2.
            /// </summary>
            public void Action(int sensor, int device, string msg, int daysAgo = 0, int status = 1)
            {
                Site.Sql("INSERT INTO ActionLog (ar_id, s_id, d_id, action_name, action_type, action_time, action_status, action_result_msg) " +
                    "VALUES (@p0, @p1, @p2, 'mail', 2, NOW() - INTERVAL @p3 DAY - INTERVAL 30 MINUTE, @p4, @p5)", Rule, sensor, device, daysAgo, status, msg);
            }

            /// <summary>
            /// Adds a DeviceMap row of item_type 2 under parent 1, then moves the given devices
            /// under it by rewriting their parent_id. It goes to the front of _maps, so Dispose
            /// deletes it before those devices.
            /// </summary>
            public int Folder(params int[] devices)
            {
                int folder = Convert.ToInt32(Site.Sql("INSERT INTO DeviceMap (parent_id, display_name, item_type, child_id, next_sib, prev_sib) " +
                    "VALUES (1, @p0, 2, -1, -1, -1); SELECT LAST_INSERT_ID()", Tag + "f"));
                _maps.Insert(0, folder);
                foreach (int d in devices)
                    Site.Sql("UPDATE DeviceMap SET parent_id = @p0 WHERE d_id = @p1", folder, d);
                return folder;
            }

            /// <summary>An account with monitor type Own (wt_id 2) owning only the first device.</summary>
            public string OwnAccount()
            {
                string account = Tag + "own";
                // Gives the account role 3 and a WebAdminDevice row for Device only.
                Site.AddOwnAccount(account, 3, Device);
                _accounts.Add(account);
                return account;
            }

            /// <summary>
            /// Deletes WebAdmin rows by account name first, then DeviceMap rows by recorded id.
            /// </summary>
            public void Dispose()
            {
                foreach (string account in _accounts)
                    Site.Sql("DELETE FROM WebAdmin WHERE wa_account = @p0", account);
                foreach (int map in _maps)
                    Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", map);
            }
        }

        /// <summary>
        /// Posts the form as a browser does: every text box and enabled select with its current
        /// value (Browser.Post adds the hidden fields), then the changes.
        /// </summary>
        static string Submit(Browser b, string button, Dictionary<string, string> changes = null, string eventTarget = "", string eventArgument = "")
        {
            // Scrapes only tags written with type="text" in double quotes, matched
            // case-sensitively. A box without a value posts an empty string, and a box without a
            // name is keyed by an empty string.
            Dictionary<string, string> fields = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(b.Html, "<input[^>]*type=\"text\"[^>]*>"))
            {
                Match value = Regex.Match(m.Value, "value=\"([^\"]*)\"");
                fields[Attr(m.Value, "name")] = value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : "";
            }
            // Disabled selects are skipped, as a browser would not post them. An enabled one posts
            // the digits of the option marked selected, or 0 when none is marked; Singleline lets
            // the options span several lines.
            foreach (Match m in Regex.Matches(b.Html, "<select([^>]*)>(.*?)</select>", RegexOptions.Singleline))
            {
                if (m.Groups[1].Value.Contains("disabled"))
                    continue;
                Match selected = Regex.Match(m.Groups[2].Value, "<option value=\"(\\d+)\"[^>]*selected");
                fields[Attr(m.Groups[1].Value, "name")] = selected.Success ? selected.Groups[1].Value : "0";
            }
            // A named submit button is posted with any value so WebForms raises its click; null
            // posts no button, for postbacks driven only by eventTarget.
            if (button != null)
                fields[button] = "x";
            // Changes go last so they override scraped values, and Browser.Post then lets all
            // these fields override the hidden ones too.
            foreach (KeyValuePair<string, string> c in changes ?? new Dictionary<string, string>())
                fields[c.Key] = c.Value;
            return b.Post(fields, eventTarget, eventArgument);
        }

        /// <summary>
        /// Unlike Browser.Attr, this matches case-sensitively, returns an empty string instead of
        /// null when the attribute is absent, and HTML-decodes the value.
        /// </summary>
        static string Attr(string tag, string name)
        {
            return WebUtility.HtmlDecode(Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>The combo's option index for the given item value (options carry it in data-v).</summary>
        static string Option(string html, string combo, string value)
        {
            // Combo name and value enter the patterns unescaped, and the option must read value
            // first, then data-v; if either match fails the result is an empty string. For
            // example, notreviewed yields the index of the option whose data-v is notreviewed.
            Match select = Regex.Match(html, "<select[^>]*name=\"" + combo + "\"[^>]*>(.*?)</select>", RegexOptions.Singleline);
            return Regex.Match(select.Groups[1].Value, "<option value=\"(\\d+)\" data-v=\"" + value + "\"").Groups[1].Value;
        }

        [Fact]
        public void ProblemsListFilterPageAndMarkReviewed()
        {
            using (Rows r = new Rows())
            {
                // Five problems: two open now, one already reviewed, one 30 days old, and one on
                // the second device.
                int p1 = r.Problem(r.Sensor, r.Device, r.Tag + " disk full");
                int p2 = r.Problem(r.Sensor, r.Device, r.Tag + " cpu high");
                r.Problem(r.Sensor, r.Device, r.Tag + " seen", reviewed: 1);
                r.Problem(r.Sensor, r.Device, r.Tag + " old", daysAgo: 30);
                r.Problem(r.Sensor2, r.Device2, r.Tag + " other device");

                Browser b = new Browser("admin");
                // reviewed=all, recent=7 and psize=20 set the first filter: every review state
                // within seven days, for Device alone.
                string html = b.Get("View/Problem/Problems.aspx?type=device&id=" + r.Device + "&reviewed=all&recent=7&psize=20");
                Assert.Contains("Problems of " + r.Tag + "a", html);
                Assert.Contains(r.Tag + " disk full", html);
                Assert.Contains(r.Tag + " seen", html);
                Assert.DoesNotContain(r.Tag + " old", html);
                Assert.DoesNotContain(r.Tag + " other device", html);

                // Posting the option index rather than the word switches to not reviewed; with 60
                // days, the old row enters and the reviewed one leaves.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "ReadStatusComboBox", Option(html, "ReadStatusComboBox", "notreviewed") }, { "RecentDayTextBox", "60" } });
                Assert.Contains(r.Tag + " old", html);
                Assert.DoesNotContain(r.Tag + " seen", html);
                // Submit reposts the current status and days, so this only narrows the same list
                // by description.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", "disk" } });
                Assert.Contains(r.Tag + " disk full", html);
                Assert.DoesNotContain(r.Tag + " cpu high", html);

                // Three not reviewed in 60 days, two a page: the second page holds the third.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", r.Tag }, { "PageTextBox", "2" } });
                // Each row carries one userchk checkbox, so counting the checkboxes counts rows.
                Assert.Equal(2, Regex.Matches(html, "name=\"userchk\"").Count);
                // A pager postback on ProblemGrid with Page:1 returns the one-row page, so the
                // page index counts from zero.
                html = Submit(b, null, null, "ProblemGrid", "Page:1");
                Assert.Equal(1, Regex.Matches(html, "name=\"userchk\"").Count);
                Assert.Contains(r.Tag + " old", html);

                // Two ids, each followed by |0, comma-joined the way ASP.NET reads several
                // same-named checked boxes.
                Submit(b, "CheckButton", new Dictionary<string, string> { { "userchk", p1 + "|0," + p2 + "|0" } });
                // Both rows must be stored as reviewed, with reviewer Web/admin.
                Assert.Equal(2L, Convert.ToInt64(Site.Sql("SELECT COUNT(*) FROM Problem WHERE problem_id IN (@p0, @p1) AND reviewed = 1 AND reviewer = 'Web/admin'", p1, p2)));

                // Back from a problem's details in a new session, where no list was shown yet: the first page.
                Assert.Contains(r.Tag + " disk full", new Browser("admin").Get("View/Problem/Problems.aspx?type=device&id=" + r.Device + "&back=true"));
            }
        }

        [Fact]
        public void ProblemDetailShowsActionsAndStoresTheReview()
        {
            using (Rows r = new Rows())
            {
                int p = r.Problem(r.Sensor, r.Device, r.Tag + " disk full");
                r.Action(r.Sensor, r.Device, r.Tag + " mail sent");

                Browser b = new Browser("admin");
                // The list is opened in this session before the detail page, which Apply later
                // returns to.
                b.Get("View/Problem/Problems.aspx?type=sensor&id=" + r.Sensor);
                string html = b.Get("View/Problem/ProblemDetail.aspx?type=sensor&id=" + r.Sensor + "&pid=" + p + "&pidx=0");
                // The detail shows the problem, its rule's name, the same sensor's action row, and
                // a state of Not reviewed.
                Assert.Contains(r.Tag + " disk full", html);
                Assert.Contains(r.Tag + "rule", html);
                Assert.Contains(r.Tag + " mail sent", html);
                Assert.Contains("Not reviewed", html);

                // A checked box posts on. Apply stores the review and comment, then lands on
                // Problems.aspx with the problem still listed.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "ReviewCheckBox", "on" }, { "CommentTextBox", "fixed it" } });
                Assert.Contains("Problems.aspx", b.Url.AbsolutePath);
                Assert.Contains(r.Tag + " disk full", html);

                html = b.Get("View/Problem/ProblemDetail.aspx?type=sensor&id=" + r.Sensor + "&pid=" + p + "&pidx=0");
                // Once reviewed, the page shows the comment and reviewer and no longer renders the
                // review checkbox.
                Assert.Contains("fixed it", html);
                Assert.Contains("Web/admin", html);
                Assert.DoesNotContain("ReviewCheckBox", html);
            }
        }

        [Fact]
        public void EventsFilterAndDetail()
        {
            using (Rows r = new Rows())
            {
                // Events across two logs and two types, one 30 days old and one on the second
                // device; only e1's id is kept, for the detail link.
                int e1 = r.Event(r.Sensor, "System", 1, r.Tag + " disk error");
                r.Event(r.Sensor, "Application", 3, r.Tag + " app started");
                r.Event(r.Sensor, "System", 3, r.Tag + " service started");
                r.Event(r.Sensor, "System", 1, r.Tag + " old error", daysAgo: 30);
                r.Event(r.Sensor2, "System", 1, r.Tag + " other device");

                Browser b = new Browser("admin");
                // The default window leaves out the 30-day row, and the device scope leaves out
                // the other device.
                string html = b.Get("View/Event/Events.aspx?type=device&id=" + r.Device);
                Assert.Contains("Events of " + r.Tag + "a", html);
                Assert.Contains(r.Tag + " app started", html);
                Assert.DoesNotContain(r.Tag + " old error", html);
                Assert.DoesNotContain(r.Tag + " other device", html);

                // Filtering the log by name through Option keeps the System service row and drops
                // the Application one.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "LogComboBox", Option(html, "LogComboBox", "System") } });
                Assert.Contains(r.Tag + " service started", html);
                Assert.DoesNotContain(r.Tag + " app started", html);
                // Type 1 plus 60 days brings in the old error and drops the type-3 service row,
                // with the log filter still on System.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "TypeComboBox", Option(html, "TypeComboBox", "1") }, { "RecentDayTextBox", "60" } });
                Assert.Contains(r.Tag + " old error", html);
                Assert.DoesNotContain(r.Tag + " service started", html);
                // The filter disk leaves the single disk error row, whose link is read next.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", "disk" } });
                Assert.Contains(r.Tag + " disk error", html);
                Assert.DoesNotContain(r.Tag + " old error", html);

                // Takes the first EventDetail link on the page, decoded so that &amp; becomes &;
                // with one row left, it is e1's.
                string link = WebUtility.HtmlDecode(Regex.Match(html, "href=\"(EventDetail.aspx[^\"]*)\"").Groups[1].Value);
                Assert.Contains("evtvid=" + e1, link);
                // The link is relative, so it is resolved under View/Event/, the list's folder.
                html = b.Get("View/Event/" + link);
                Assert.Contains(r.Tag + " disk error", html);
                // The detail must show the type as Error, the user containing SYSTEM, and the
                // computer host1 written by the fixture.
                Assert.Contains("Error", html);
                Assert.Contains("SYSTEM", html);
                Assert.Contains("host1", html);
            }
        }

        [Fact]
        public void ActionLogFiltersByScopeDaysAndText()
        {
            using (Rows r = new Rows())
            {
                // Three actions on Sensor, one with status 2 and one 30 days old, plus one on
                // Sensor2.
                r.Action(r.Sensor, r.Device, r.Tag + " mail sent");
                r.Action(r.Sensor, r.Device, r.Tag + " script failed", status: 2);
                r.Action(r.Sensor, r.Device, r.Tag + " old mail", daysAgo: 30);
                r.Action(r.Sensor2, r.Device2, r.Tag + " other sensor");

                Browser b = new Browser("admin");
                string html = b.Get("View/ActionLog/ActionLogs.aspx?type=sensor&id=" + r.Sensor);
                // A sensor scope titles the log with the device and sensor names joined by a
                // slash.
                Assert.Contains("Action log of " + r.Tag + "a / " + r.Tag + "sa", html);
                Assert.Contains(r.Tag + " mail sent", html);
                Assert.DoesNotContain(r.Tag + " old mail", html);
                Assert.DoesNotContain(r.Tag + " other sensor", html);

                // 60 days with mail brings in the old mail and drops the failed script, whose text
                // lacks mail.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "RecentDayTextBox", "60" }, { "DescTextBox", "mail" } });
                Assert.Contains(r.Tag + " old mail", html);
                Assert.DoesNotContain(r.Tag + " script failed", html);
            }
        }

        [Fact]
        public void FolderScopeCoversItsDevicesAndDeviceFilterNarrowsIt()
        {
            using (Rows r = new Rows())
            {
                // Only Device goes into the folder; Device2 stays under the root, so its rows mark
                // what the folder scope must leave out.
                int folder = r.Folder(r.Device);
                r.Problem(r.Sensor, r.Device, r.Tag + " in folder");
                r.Problem(r.Sensor2, r.Device2, r.Tag + " outside");
                r.Action(r.Sensor, r.Device, r.Tag + " act in folder");
                r.Action(r.Sensor2, r.Device2, r.Tag + " act outside");
                r.Event(r.Sensor, "System", 1, r.Tag + " evt in folder");
                r.Event(r.Sensor2, "System", 1, r.Tag + " evt outside");

                Browser b = new Browser("admin");
                // Each of the three views takes type=folder and covers rows of the devices placed
                // under that folder.
                string html = b.Get("View/Problem/Problems.aspx?type=folder&id=" + folder);
                Assert.Contains(r.Tag + " in folder", html);
                Assert.DoesNotContain(r.Tag + " outside", html);
                html = b.Get("View/ActionLog/ActionLogs.aspx?type=folder&id=" + folder);
                Assert.Contains(r.Tag + " act in folder", html);
                Assert.DoesNotContain(r.Tag + " act outside", html);
                html = b.Get("View/Event/Events.aspx?type=folder&id=" + folder);
                Assert.Contains(r.Tag + " evt in folder", html);
                Assert.DoesNotContain(r.Tag + " evt outside", html);

                // All rows, then one device and its sensor picked in the filter.
                html = b.Get("View/Event/Events.aspx?recent=7");
                // Posting with DeviceComboBox as event target and no button acts as its change
                // postback, so the page refills SensorComboBox for Device2 before Apply picks
                // Sensor2.
                html = Submit(b, null, new Dictionary<string, string> { { "DeviceComboBox", Option(html, "DeviceComboBox", r.Device2.ToString()) } }, "DeviceComboBox");
                // Filtering by Tag keeps the assertions to this fixture's rows among all rows in
                // the database.
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "SensorComboBox", Option(html, "SensorComboBox", r.Sensor2.ToString()) }, { "DescTextBox", r.Tag } });
                Assert.Contains(r.Tag + " evt outside", html);
                Assert.DoesNotContain(r.Tag + " evt in folder", html);
            }
        }

        [Fact]
        public void OwnAccountSeesOnlyItsOwnDevicesRows()
        {
            using (Rows r = new Rows())
            {
                // Paired rows on each device, for all three views.
                r.Problem(r.Sensor, r.Device, r.Tag + " mine");
                r.Problem(r.Sensor2, r.Device2, r.Tag + " theirs");
                r.Event(r.Sensor, "System", 1, r.Tag + " evt mine");
                r.Event(r.Sensor2, "System", 1, r.Tag + " evt theirs");
                r.Action(r.Sensor, r.Device, r.Tag + " act mine");
                r.Action(r.Sensor2, r.Device2, r.Tag + " act theirs");

                // Signs in as the fixture's own account, which holds only Device.
                Browser b = new Browser(r.OwnAccount());
                b.Get("View/Problem/Problems.aspx");
                // Each view is opened, then filtered by Tag, so rows from other tests do not
                // count.
                string html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", r.Tag } });
                Assert.Contains(r.Tag + " mine", html);
                Assert.DoesNotContain(r.Tag + " theirs", html);
                // The device combo must list the owned device by name and not the second device.
                Assert.Contains(r.Tag + "a</option>", html);
                Assert.DoesNotContain(r.Tag + "b</option>", html);
                b.Get("View/Event/Events.aspx");
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", r.Tag } });
                Assert.Contains(r.Tag + " evt mine", html);
                Assert.DoesNotContain(r.Tag + " evt theirs", html);
                b.Get("View/ActionLog/ActionLogs.aspx");
                html = Submit(b, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", r.Tag } });
                Assert.Contains(r.Tag + " act mine", html);
                Assert.DoesNotContain(r.Tag + " act theirs", html);
                // Each view refuses the other device and its sensor by address; its own device's opens.
                foreach (string view in new[] { "Problem/Problems", "Event/Events", "ActionLog/ActionLogs" })
                    foreach (string scope in new[] { "device&id=" + r.Device2, "sensor&id=" + r.Sensor2 })
                    {
                        // Url holds the final response address, so a redirect to RoleError.aspx
                        // shows in its path.
                        b.Get("View/" + view + ".aspx?type=" + scope);
                        Assert.EndsWith("RoleError.aspx", b.Url.AbsolutePath);
                    }
                // The owned device's scope still opens and lists its rows.
                Assert.Contains(r.Tag + " act mine", b.Get("View/ActionLog/ActionLogs.aspx?type=device&id=" + r.Device));

                // The administrator (monitor type All) sees both.
                Browser admin = new Browser("admin");
                admin.Get("View/Problem/Problems.aspx");
                html = Submit(admin, "ApplyButton", new Dictionary<string, string> { { "DescTextBox", r.Tag } });
                Assert.Contains(r.Tag + " theirs", html);
            }
        }
    }
}
