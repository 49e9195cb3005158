/*
 * Exercises the rule and action pages under Sensor/Rule/ by driving an admin browser and checking
 * both the rendered HTML and the Rule, Action and Action2 rows. xUnit builds a new RuleTests for
 * each test, so every test starts with a fresh device and Windows sensor, and Dispose deletes what
 * it made. Rows are seeded straight through Site.Sql, pages are read with small regex helpers
 * (Row, Link, Option, Input), and grid commands are triggered by posting their postback targets.
 * Edits are checked by reopening a stored rule or action from its list link and posting only the
 * changed fields.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Net;
using Xunit;

namespace Welteno.Tests
{
    /// <summary>A sensor's rules and their actions, through the pages under Sensor/Rule/.</summary>
    public class RuleTests : IDisposable
    {
        /// <summary>
        /// Clock ticks make the device and alert names distinct between runs; Dispose finds the
        /// alerts by this name.
        /// </summary>
        readonly string _tag = "r7" + DateTime.Now.Ticks;
        /// <summary>
        /// Ticks modulo 100000000 keep the account name short while still varying between runs.
        /// </summary>
        readonly string _own = "own" + DateTime.Now.Ticks % 100000000;
        /// <summary>
        /// Every device NewSensor makes is recorded here, so Dispose can remove its sensors, device
        /// and map rows.
        /// </summary>
        readonly List<int> _devices = new List<int>();
        readonly int _sid;
        readonly Browser _b = new Browser("admin");

        /// <summary>
        /// Each test's own Windows sensor; its device is the first in _devices, which the
        /// own-account check relies on.
        /// </summary>
        public RuleTests()
        {
            _sid = NewSensor("Windows");
        }

        /// <summary>
        /// Runs after each test, since RuleTests is built anew for each one.
        /// </summary>
        public void Dispose()
        {
            foreach (int dev in _devices)
            {
                Site.Sql("DELETE FROM Sensor WHERE d_id = @p0", dev);
                Site.Sql("DELETE FROM Device WHERE d_id = @p0", dev);
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", dev);
            }
            Site.Sql("DELETE FROM Alert WHERE alert_name = @p0", _tag);
            Site.Sql("DELETE FROM WebAdmin WHERE wa_account = @p0", _own);
        }

        /// <summary>
        /// The sensor is named "s" plus the plugin, which is why pages are opened with
        /// sname=sWindows.
        /// </summary>
        int NewSensor(string plugin)
        {
            int dev = Site.AddDevice(_tag + plugin, "127.0.0.1");
            _devices.Add(dev);
            return Site.AddSensor(dev, plugin, "s" + plugin);
        }

        /// <summary>
        /// Inserts a rule with empty config and script and apply set to 1; tests use type 4 as
        /// threshold, 5 as network error, 6 as event log and 7 as an internet-check rule.
        /// </summary>
        int AddRule(int sid, string name, int type)
        {
            return Convert.ToInt32(Site.Sql("INSERT INTO Rule (s_id, rule_name, rule_type, rule_config, rule_script, rule_apply) " +
                "VALUES (@p0, @p1, @p2, '', '', 1); SELECT LAST_INSERT_ID()", sid, name, type));
        }

        /// <summary>
        /// A null scalar or a database null both come back as an empty string, so comparisons with
        /// "" need no separate check.
        /// </summary>
        static string Str(object o) { return Convert.ToString(o); }

        /// <summary>The postback target of the link with the given text in the grid row showing rowText.</summary>
        static string Link(string html, string rowText, string linkText)
        {
            // Narrowing to the row first keeps a link with the same text in another row from
            // matching.
            string row = Row(html, rowText);
            // The target and its empty argument sit in HTML-encoded single quotes, and the link
            // text must match exactly.
            Match m = Regex.Match(row, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">" + Regex.Escape(linkText) + "</a>");
            Assert.True(m.Success, linkText + " in row " + rowText);
            return m.Groups[1].Value;
        }

        static string Row(string html, string rowText)
        {
            // Splitting on "<tr" gives one piece per row start; a piece is picked only if rowText
            // is a whole element's text, so "a" does not match a cell reading "auto".
            foreach (string row in html.Split(new[] { "<tr" }, StringSplitOptions.None))
                if (row.Contains(">" + rowText + "<"))
                    return row;
            // With no row found the test fails here, naming the missing text.
            throw new Exception("no row " + rowText);
        }

        /// <summary>Posts the delete image button of the grid row showing rowText.</summary>
        void Delete(string rowText)
        {
            // Takes the first image input of the row, which is its delete button.
            string name = Regex.Match(Row(_b.Html, rowText), "type=\"image\" name=\"([^\"]+)\"").Groups[1].Value;
            // A clicked image button posts its name with .x and .y click coordinates, so posting
            // both stands in for a click.
            _b.Post(new Dictionary<string, string> { { name + ".x", "1" }, { name + ".y", "1" } });
        }

        /// <summary>The index a combo box posts for the item with this value.</summary>
        static string Option(string html, string combo, string value)
        {
            // Cuts out the named select first, so the option search cannot run into another combo
            // box.
            string select = Regex.Match(html, "<select[^>]* name=\"" + Regex.Escape(combo) + "\".*?</select>", RegexOptions.Singleline).Value;
            // The wanted option is found by its HTML-encoded data-v and its numeric value is
            // returned; e.g. "<" is looked up as data-v="&lt;".
            return Regex.Match(select, "value=\"(\\d+)\"[^>]*data-v=\"" + Regex.Escape(WebUtility.HtmlEncode(value)) + "\"").Groups[1].Value;
        }

        static string Input(string html, string name)
        {
            // An input that is missing or has no value attribute yields an empty string.
            string tag = Regex.Match(html, "<input[^>]* name=\"" + Regex.Escape(name) + "\"[^>]*>").Value;
            return WebUtility.HtmlDecode(Regex.Match(tag, " value=\"([^\"]*)\"").Groups[1].Value);
        }

        /// <summary>
        /// Opens a page of the sensor, named with markup: the page shows the name as text.
        /// </summary>
        void ShowsNameAsText(string page)
        {
            // The sname query value is URL-encoded, and the page must render it HTML-encoded right
            // after a slash and before a closing parenthesis.
            Assert.Contains("/s&lt;b&gt;)", _b.Get("Sensor/Rule/" + page + "&sname=s%3Cb%3E"));
        }

        [Fact]
        public void RulesListAndDeleteOne()
        {
            // Three rules of types 5, 4 and 7; the list names the first two by kind.
            int keep = AddRule(_sid, "keep", 5);
            int gone = AddRule(_sid, "gone", 4);
            AddRule(_sid, "auto", 7);
            _b.Get("Sensor/Rule/ProblemAnalysis.aspx?id=" + _sid + "&name=sWindows");
            Assert.Contains("Network error", Row(_b.Html, "keep"));
            Assert.Contains("Threshold", Row(_b.Html, "gone"));
            // Rules made for internet checks are neither edited nor deleted here.
            Assert.DoesNotContain("type=\"image\"", Row(_b.Html, "auto"));

            // Delete posts the image button of the row, then the page and the table must both lose
            // only that rule.
            Delete("gone");
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM Rule WHERE ar_id = @p0", gone));
            Assert.DoesNotContain(">gone<", _b.Html);
            Assert.Contains(">keep<", _b.Html);
            // Two rules are left: keep and the type 7 rule, which has no delete button.
            Assert.Equal(2L, Site.Sql("SELECT COUNT(*) FROM Rule WHERE s_id = @p0", _sid));

            // The Actions link carries sid, sname and rid on to the actions page, whose heading
            // starts with the rule name and then the device name.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "keep", "Actions"));
            Assert.Contains("Actions.aspx?sid=" + _sid + "&sname=sWindows&rid=" + keep, _b.Url.ToString());
            Assert.Contains("keep - " + _tag, _b.Html);
        }

        [Fact]
        public void MenusOfferWhatTheSensorKindHas()
        {
            // Which data-v values the page offers depends on the sensor's plugin: Windows offers
            // 6, Linux offers 5 but not 6, InetPro offers 4 but not 5.
            _b.Get("Sensor/Rule/ProblemAnalysis.aspx?id=" + _sid + "&name=w");
            Assert.Contains("data-v=\"6\"", _b.Html);
            int linux = NewSensor("Linux");
            _b.Get("Sensor/Rule/ProblemAnalysis.aspx?id=" + linux + "&name=l");
            Assert.DoesNotContain("data-v=\"6\"", _b.Html);
            Assert.Contains("data-v=\"5\"", _b.Html);
            int inet = NewSensor("InetPro");
            _b.Get("Sensor/Rule/ProblemAnalysis.aspx?id=" + inet + "&name=i");
            Assert.Contains("data-v=\"4\"", _b.Html);
            Assert.DoesNotContain("data-v=\"5\"", _b.Html);

            // A plugin without <actions> offers no predefined action.
            int rule = AddRule(inet, "ping", 4);
            // The actions page of an InetPro rule offers 2 but not 3, while a Windows rule offers
            // 3.
            _b.Get("Sensor/Rule/Actions.aspx?sid=" + inet + "&rid=" + rule + "&sname=i");
            Assert.Contains("data-v=\"2\"", _b.Html);
            Assert.DoesNotContain("data-v=\"3\"", _b.Html);
            rule = AddRule(_sid, "disk", 4);
            _b.Get("Sensor/Rule/Actions.aspx?sid=" + _sid + "&rid=" + rule + "&sname=w");
            Assert.Contains("data-v=\"3\"", _b.Html);
        }

        [Fact]
        public void ThresholdRuleCreateAndEdit()
        {
            // Seeds a Memory catalog and links one counter to it, so the threshold page's counter
            // tree has a counter to pick.
            int cat = Convert.ToInt32(Site.Sql("INSERT INTO ItemCatalog (s_id, cat_type, cat_name) VALUES (@p0, 2, 'Memory'); SELECT LAST_INSERT_ID()", _sid));
            int hp = Convert.ToInt32(Site.Sql("INSERT INTO WmiHighPerf (s_id, perf_name, perf_var, perf_unit) VALUES (@p0, 'Available MBytes', 'mem_avail', 'MB'); SELECT LAST_INSERT_ID()", _sid));
            Site.Sql("INSERT INTO ItemCatWmiPerf (cat_id, hp_id) VALUES (@p0, @p1)", cat, hp);

            // With rid=0 the page makes a new rule.
            ShowsNameAsText("ThresholdInfo.aspx?sid=" + _sid + "&rid=0");
            _b.Get("Sensor/Rule/ThresholdInfo.aspx?sid=" + _sid + "&rid=0&sname=sWindows");
            Assert.Contains("Available MBytes", _b.Html);
            // The posted tree state starts with node index 1; the comparison is sent as the combo
            // index found for "<", not as the sign itself.
            _b.Post(new Dictionary<string, string> {
                { "NameTextBox", "low memory" }, { "ApplyCheckBox", "on" }, { "CounterTree$CounterTree", "1|0|" },
                { "PropertyComboBox", "0" }, { "CompareComboBox", Option(_b.Html, "CompareComboBox", "<") },
                { "ThresholdTextBox", "512" }, { "ApplyButton", "Apply" } });
            Assert.Contains("ProblemAnalysis.aspx", _b.Url.ToString());
            Assert.Contains(">low memory<", _b.Html);
            // The new rule is found by its sensor, type 4, counter type and the seeded counter's
            // id, with apply set from the checked box.
            int rid = Convert.ToInt32(Site.Sql("SELECT ar_id FROM Rule WHERE s_id = @p0 AND rule_type = 4 AND counter_type = 'highperf' AND counter_id = @p1 AND rule_apply = 1", _sid, hp));
            // The counter's variable goes into the var attribute and the sign is stored
            // XML-escaped as &lt;.
            Assert.Equal("<rule var=\"mem_avail\"><item property=\"Value\" compare=\"&lt;\" value=\"512\" /></rule>",
                Str(Site.Sql("SELECT rule_config FROM Rule WHERE ar_id = @p0", rid)));

            // Opened from the list, the page shows the stored rule; the edit keeps the counter.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "low memory", "low memory"));
            // The rule's own name is its link to the edit page, which opens with that rule's id.
            Assert.Contains("ThresholdInfo.aspx?sid=" + _sid + "&rid=" + rid, _b.Url.ToString());
            Assert.Equal("low memory", Input(_b.Html, "NameTextBox"));
            // The stored counter comes back as a tree state starting with the same node index 1.
            Assert.StartsWith("1|", Input(_b.Html, "CounterTree$CounterTree"));
            Assert.Contains("data-v=\"&lt;\" selected=\"selected\"", _b.Html);
            // The edit posts no tree state and no ApplyCheckBox; an unchecked box sends nothing,
            // so apply is stored as 0 while the counter id stays the same.
            _b.Post(new Dictionary<string, string> { { "NameTextBox", "very low memory" }, { "ThresholdTextBox", "256" }, { "ApplyButton", "Apply" } });
            Assert.Equal("very low memory|0|" + hp + "|<rule var=\"mem_avail\"><item property=\"Value\" compare=\"&lt;\" value=\"256\" /></rule>",
                Str(Site.Sql("SELECT CONCAT_WS('|', rule_name, rule_apply, counter_id, rule_config) FROM Rule WHERE ar_id = @p0", rid)));
        }

        [Fact]
        public void NetworkErrorRuleCreateAndEdit()
        {
            // A network-error rule needs only a name and the apply box.
            ShowsNameAsText("NetErrorInfo.aspx?sid=" + _sid + "&rid=0");
            _b.Get("Sensor/Rule/NetErrorInfo.aspx?sid=" + _sid + "&rid=0&sname=sWindows");
            _b.Post(new Dictionary<string, string> { { "NameTextBox", "unreachable" }, { "ApplyCheckBox", "on" }, { "ApplyButton", "Apply" } });
            Assert.Contains(">unreachable<", _b.Html);
            int rid = Convert.ToInt32(Site.Sql("SELECT ar_id FROM Rule WHERE s_id = @p0 AND rule_type = 5 AND rule_apply = 1 AND rule_name = 'unreachable'", _sid));

            // The reopened page shows the apply box checked, as stored.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "unreachable", "unreachable"));
            Assert.Contains("NetErrorInfo.aspx", _b.Url.ToString());
            Assert.Contains("checked=\"checked\"", _b.Html);
            _b.Post(new Dictionary<string, string> { { "NameTextBox", "down" }, { "ApplyButton", "Apply" } });
            // Posting without the apply box turns the rule off: the row becomes "down|0".
            Assert.Equal("down|0", Str(Site.Sql("SELECT CONCAT_WS('|', rule_name, rule_apply) FROM Rule WHERE ar_id = @p0", rid)));

            // A manager of monitor type Own is refused another's sensor and saves rules on its own.
            Site.AddOwnAccount(_own, 2, _devices[0]);
            // The account is given the test's first device only, so the fresh Linux sensor on
            // another device sends it to the role error page.
            Browser own = new Browser(_own);
            own.Get("Sensor/Rule/NetErrorInfo.aspx?sid=" + NewSensor("Linux") + "&rid=0&sname=sLinux");
            Assert.EndsWith("RoleError.aspx", own.Url.AbsolutePath);
            // On its own device's sensor the same account can save a rule, and the list shows it.
            own.Get("Sensor/Rule/NetErrorInfo.aspx?sid=" + _sid + "&rid=0&sname=sWindows");
            own.Post(new Dictionary<string, string> { { "NameTextBox", "mine" }, { "ApplyButton", "Apply" } });
            Assert.Contains(">mine<", own.Html);
        }

        [Fact]
        public void EventLogRuleCreateAndEdit()
        {
            // The event-log rule needs a WmiEvent row on the sensor for the event combo's index 0.
            int evt = Convert.ToInt32(Site.Sql("INSERT INTO WmiEvent (s_id, evt_name, evt_var, evt_logfile) VALUES (@p0, 'System Log', 'evt_system', 'System'); SELECT LAST_INSERT_ID()", _sid));
            ShowsNameAsText("NTEventInfo.aspx?sid=" + _sid + "&rid=0");
            _b.Get("Sensor/Rule/NTEventInfo.aspx?sid=" + _sid + "&rid=0&sname=sWindows");
            // Each ticked check box in a list posts its own field, so types 1 and 2 are included
            // and 3 is excluded; the exclude message holds characters that XML must escape.
            _b.Post(new Dictionary<string, string> {
                { "NameTextBox", "disk errors" }, { "ApplyCheckBox", "on" }, { "EventComboBox", "0" },
                { "SourceTextBox", "disk,ntfs" }, { "TypeCheckBoxList$0", "1" }, { "TypeCheckBoxList$1", "2" }, { "MsgTextBox", "bad block" },
                { "ExSourceTextBox", "" }, { "ExTypeCheckBoxList$2", "3" }, { "ExMsgTextBox", "x < 5 & \"y\"" },
                { "ApplyButton", "Apply" } });
            Assert.Contains(">disk errors<", _b.Html);
            // The rule is stored with counter type event and the seeded event's id.
            int rid = Convert.ToInt32(Site.Sql("SELECT ar_id FROM Rule WHERE s_id = @p0 AND rule_type = 6 AND counter_type = 'event' AND counter_id = @p1", _sid, evt));
            // Ticked types are joined with commas, and the message becomes x &lt; 5 &amp;
            // &quot;y&quot; in the stored XML.
            Assert.Equal("<rule var=\"evt_system\"><check source=\"disk,ntfs\" type=\"1,2\" message=\"bad block\" />" +
                "<except source=\"\" type=\"3\" message=\"x &lt; 5 &amp; &quot;y&quot;\" /></rule>",
                Str(Site.Sql("SELECT rule_config FROM Rule WHERE ar_id = @p0", rid)));

            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "disk errors", "disk errors"));
            Assert.Contains("NTEventInfo.aspx", _b.Url.ToString());
            // The stored message comes back unescaped in its text box.
            Assert.Equal("x < 5 & \"y\"", Input(_b.Html, "ExMsgTextBox"));
            // Either attribute order is accepted for the checked second type box.
            Assert.Matches("id=\"TypeCheckBoxList_1\"[^>]*checked=\"checked\"|checked=\"checked\"[^>]*id=\"TypeCheckBoxList_1\"", _b.Html);
            // This edit again leaves out the apply box, and posts no excluded type, so the except
            // element is stored with an empty type list.
            _b.Post(new Dictionary<string, string> {
                { "NameTextBox", "disk errors" }, { "EventComboBox", "0" }, { "SourceTextBox", "disk" }, { "TypeCheckBoxList$0", "1" },
                { "MsgTextBox", "" }, { "ExSourceTextBox", "" }, { "ExMsgTextBox", "" }, { "ApplyButton", "Apply" } });
            Assert.Equal("0|<rule var=\"evt_system\"><check source=\"disk\" type=\"1\" message=\"\" /><except source=\"\" type=\"\" message=\"\" /></rule>",
                Str(Site.Sql("SELECT CONCAT_WS('|', rule_apply, rule_config) FROM Rule WHERE ar_id = @p0", rid)));
        }

        /// <summary>
        /// Joins each action's name and order, sorted by order; three actions a, b and c give
        /// "a1,b2,c3".
        /// </summary>
        string Order(int rid)
        {
            return Str(Site.Sql("SELECT GROUP_CONCAT(CONCAT(action_name, action_order) ORDER BY action_order) FROM Action WHERE ar_id = @p0", rid));
        }

        [Fact]
        public void ActionsListMoveAndDelete()
        {
            // Adds three actions through the stored procedure, so they are given orders 1, 2 and
            // 3.
            int rid = AddRule(_sid, "cpu", 4);
            foreach (string name in new[] { "a", "b", "c" })
                Site.Sql("CALL ActionInsert(@p0, @p1, '', 1, 0, '', 'x', 1, 0, 0, 0, 0, NULL)", rid, name);
            _b.Get("Sensor/Rule/Actions.aspx?sid=" + _sid + "&rid=" + rid + "&sname=sWindows");
            Assert.Contains("Script", Row(_b.Html, "a"));

            // Up swaps c with the action above it: a1,b2,c3 becomes a1,c2,b3.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "c", "Up"));
            Assert.Equal("a1,c2,b3", Order(rid));
            // Down moves a below c: c1,a2,b3.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "a", "Down"));
            Assert.Equal("c1,a2,b3", Order(rid));
            // Moving past either end changes nothing.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "c", "Up"));
            // b is already last, so Down leaves it there, as Up leaves c first.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "b", "Down"));
            Assert.Equal("c1,a2,b3", Order(rid));
            // The list shows the new order, and a deletion closes the gap.
            Assert.Matches(">c<.*>a<.*>b<", _b.Html.Replace("\n", ""));
            // Deleting c renumbers the rest from 1: a1,b2.
            Delete("c");
            Assert.Equal("a1,b2", Order(rid));
            Assert.DoesNotContain(">c<", _b.Html);
        }

        int AddAlert()
        {
            // Each alert is named with the test tag, so Dispose deletes it by name.
            return Convert.ToInt32(Site.Sql("INSERT INTO Alert (alert_name, alert_desc, alert_param, at_id) VALUES (@p0, '', 'ops@example.com', 1); SELECT LAST_INSERT_ID()", _tag));
        }

        [Fact]
        public void AlertActionAddAndEditWithItsCondition()
        {
            // Rule type 4 is used so the alert action page and its condition fields apply.
            int alert = AddAlert();
            int rid = AddRule(_sid, "cpu", 4);
            ShowsNameAsText("ActionAlertInfo.aspx?sid=" + _sid + "&rid=" + rid + "&aid=0");
            _b.Get("Sensor/Rule/ActionAlertInfo.aspx?sid=" + _sid + "&rid=" + rid + "&aid=0&sname=sWindows");
            // A new action starts with the first condition radio checked, in either attribute
            // order.
            Assert.Matches("id=\"ActionCondition_Radio1\"[^>]*checked|checked=\"checked\"[^>]*id=\"ActionCondition_Radio1\"", _b.Html);
            // The receiver is picked by its alert id through the combo's index, and the interval
            // by its value 300.
            _b.Post(new Dictionary<string, string> {
                { "ReceiverComboBox", Option(_b.Html, "ReceiverComboBox", alert.ToString()) }, { "DescTextBox", "page the team" },
                { "ActionCondition$Condition", "Radio2" }, { "ActionCondition$RecentFailTextBox", "2" }, { "ActionCondition$RecentResultTextBox", "4" },
                { "ActionCondition$FailSeqTextBox", "3" }, { "ActionCondition$IntervalComboBox", Option(_b.Html, "ActionCondition$IntervalComboBox", "300") },
                { "ApplyButton", "Apply" } });
            Assert.Contains("Actions.aspx", _b.Url.ToString());
            string name = _tag + " (Email)";
            Assert.Contains("Alert", Row(_b.Html, name));
            // The stored row is action type 2 and flag 2 for Radio2, with the counts 2, 4 and 3
            // and interval 300; traced with Radio1 giving flag 1 and Radio3 flag 4 elsewhere in
            // these tests.
            Assert.Equal("2|" + alert + "|page the team|2|2|4|3|300",
                Str(Site.Sql("SELECT CONCAT_WS('|', action_type, alert_id, action_desc, action_flag, action_recentfail, action_recentresult, action_failseq, action_interval) FROM Action WHERE ar_id = @p0", rid)));

            // Opened from the list it shows what was stored; saving keeps the counts in their places.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, name, name));
            Assert.Contains("ActionAlertInfo.aspx", _b.Url.ToString());
            Assert.Equal("2", Input(_b.Html, "ActionCondition$RecentFailTextBox"));
            Assert.Equal("4", Input(_b.Html, "ActionCondition$RecentResultTextBox"));
            // Switching to Radio3 sets the flag to 4, while the counts not posted stay as stored,
            // apart from the failure sequence posted as 5.
            _b.Post(new Dictionary<string, string> { { "ActionCondition$Condition", "Radio3" }, { "ActionCondition$FailSeqTextBox", "5" }, { "ApplyButton", "Apply" } });
            Assert.Equal("4|2|4|5|300",
                Str(Site.Sql("SELECT CONCAT_WS('|', action_flag, action_recentfail, action_recentresult, action_failseq, action_interval) FROM Action WHERE ar_id = @p0", rid)));
        }

        [Fact]
        public void SecondActionListForStateRules()
        {
            // Only some rule types get a second action list: the event-log rule (type 6) has no
            // AddAction2Button, the threshold rule (type 4) has one.
            int alert = AddAlert();
            int evtRule = AddRule(_sid, "events", 6);
            _b.Get("Sensor/Rule/Actions.aspx?sid=" + _sid + "&rid=" + evtRule + "&sname=sWindows");
            Assert.DoesNotContain("AddAction2Button", _b.Html);

            int rid = AddRule(_sid, "cpu", 4);
            _b.Get("Sensor/Rule/Actions.aspx?sid=" + _sid + "&rid=" + rid + "&sname=sWindows");
            Assert.Contains("AddAction2Button", _b.Html);
            // A second-list action is written to Action2; the Action table for the rule stays
            // empty.
            _b.Get("Sensor/Rule/Action2AlertInfo.aspx?sid=" + _sid + "&rid=" + rid + "&aid=0&sname=sWindows");
            _b.Post(new Dictionary<string, string> {
                { "ReceiverComboBox", Option(_b.Html, "ReceiverComboBox", alert.ToString()) }, { "DescTextBox", "all clear" }, { "ApplyButton", "Apply" } });
            string name = _tag + " (Email)";
            Assert.Contains(">all clear<", Row(_b.Html, name));
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM Action WHERE ar_id = @p0", rid));

            _b.Post(new Dictionary<string, string>(), Link(_b.Html, name, name));
            Assert.Contains("Action2AlertInfo.aspx", _b.Url.ToString());
            Assert.Equal("all clear", Input(_b.Html, "DescTextBox"));
            _b.Post(new Dictionary<string, string> { { "DescTextBox", "recovered" }, { "ApplyButton", "Apply" } });
            // The first action in the second list gets order 1.
            Assert.Equal("2|" + alert + "|recovered|1",
                Str(Site.Sql("SELECT CONCAT_WS('|', action_type, alert_id, action_desc, action_order) FROM Action2 WHERE ar_id = @p0", rid)));
            // The delete button in the second list removes the Action2 row.
            Delete(name);
            Assert.Equal(0L, Site.Sql("SELECT COUNT(*) FROM Action2 WHERE ar_id = @p0", rid));
        }

        [Fact]
        public void ScriptActionAddAndEdit()
        {
            int rid = AddRule(_sid, "cpu", 4);
            // Script actions store their text as typed: action type 1, flag 1 for Radio1 and
            // interval 0.
            _b.Get("Sensor/Rule/ActionUserDefinedInfo.aspx?sid=" + _sid + "&rid=" + rid + "&aid=0&sname=sWindows");
            _b.Post(new Dictionary<string, string> {
                { "NameTextBox", "restart" }, { "DescTextBox", "" }, { "ScriptTextBox", "WScript.Echo 1" },
                { "ActionCondition$Condition", "Radio1" }, { "ActionCondition$RecentFailTextBox", "3" }, { "ActionCondition$RecentResultTextBox", "5" },
                { "ActionCondition$FailSeqTextBox", "3" }, { "ActionCondition$IntervalComboBox", "0" }, { "ApplyButton", "Apply" } });
            Assert.Contains("Script", Row(_b.Html, "restart"));
            Assert.Equal("1|WScript.Echo 1|1|0",
                Str(Site.Sql("SELECT CONCAT_WS('|', action_type, action_script, action_flag, action_interval) FROM Action WHERE ar_id = @p0", rid)));

            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "restart", "restart"));
            Assert.Contains("ActionUserDefinedInfo.aspx", _b.Url.ToString());
            // Line breaks are removed before checking, so the script text is matched as the
            // textarea's content.
            Assert.Contains(">WScript.Echo 1</textarea>", _b.Html.Replace("\r\n", ""));
            // Only the script text is posted and saved in the edit.
            _b.Post(new Dictionary<string, string> { { "ScriptTextBox", "WScript.Echo 2" }, { "ApplyButton", "Apply" } });
            Assert.Equal("WScript.Echo 2", Str(Site.Sql("SELECT action_script FROM Action WHERE ar_id = @p0", rid)));
        }

        [Fact]
        public void PredefinedActionWithParameters()
        {
            int rid = AddRule(_sid, "cpu", 4);
            ShowsNameAsText("ActionPredefinedInfo.aspx?sid=" + _sid + "&rid=" + rid + "&aid=0");
            _b.Get("Sensor/Rule/ActionPredefinedInfo.aspx?sid=" + _sid + "&rid=" + rid + "&aid=0&sname=sWindows");
            // Posting the combo as the event target loads the chosen predefined action's
            // parameters and its description.
            _b.Post(new Dictionary<string, string> { { "ActionComboBox", "1" } }, "ActionComboBox");
            Assert.Contains(">file</span>", _b.Html);
            Assert.Contains(">text</span>", _b.Html);
            Assert.Contains("Appends a line", Input(_b.Html, "DescTextBox"));
            // The two parameter boxes fill the file and text arguments; Radio3 is stored as flag 4
            // and the failure sequence as 2.
            _b.Post(new Dictionary<string, string> {
                { "ActionComboBox", "1" }, { "VarTextbox1", "C:\\alerts.log" }, { "VarTextbox2", "disk full" },
                { "ActionCondition$Condition", "Radio3" }, { "ActionCondition$RecentFailTextBox", "3" }, { "ActionCondition$RecentResultTextBox", "5" },
                { "ActionCondition$FailSeqTextBox", "2" }, { "ActionCondition$IntervalComboBox", "0" }, { "ApplyButton", "Apply" } });
            Assert.Contains("Predefined action", Row(_b.Html, "Write Log"));
            // The action is saved as type 3 with its script holding the action's subroutine.
            string script = Str(Site.Sql("SELECT action_script FROM Action WHERE ar_id = @p0 AND action_type = 3 AND action_flag = 4 AND action_failseq = 2", rid));
            Assert.Contains("Sub WriteLog(file, text)", script);
            // The call comes after a blank line, with each argument in double quotes and separated
            // by commas.
            Assert.EndsWith("\r\n\r\nWriteLog \"C:\\alerts.log\",\"disk full\"", script);

            // The parameters live in the stored script: editing changes the condition only.
            _b.Post(new Dictionary<string, string>(), Link(_b.Html, "Write Log", "Write Log"));
            Assert.Contains("cannot be changed", _b.Html);
            // The edit posts only a new condition; the name and the stored script stay the same,
            // and Radio1 makes the flag 1.
            _b.Post(new Dictionary<string, string> { { "ActionCondition$Condition", "Radio1" }, { "ApplyButton", "Apply" } });
            Assert.Equal("Write Log|1|" + script,
                Str(Site.Sql("SELECT CONCAT_WS('|', action_name, action_flag, action_script) FROM Action WHERE ar_id = @p0", rid)));
        }
    }
}
