/*
 * Exercises sign-in, the main frame, the device tree and help through Browser sessions, checking
 * the HTML and, for the tree, the database via Site.Sql. SignIn posts the logon form and returns
 * the error label's text. NodeIndex, Ajax and OpenFromMenu all work on the tree page the given
 * Browser loaded last. NodeIndex maps a node value to its data-i, Ajax selects that node and sends
 * a RadAjaxManager1 request, and OpenFromMenu rebuilds a context menu's page address from the
 * tree's script. Tests that add rows or accounts remove them in finally blocks.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;

namespace Welteno.Tests
{
    /// <summary>Sign-in, the main frame, the device tree and help, through the pages.</summary>
    public class NavigatorTests
    {
        static string SignIn(string account, string password)
        {
            Browser b = new Browser();
            b.Get("logon.aspx");
            b.Post(new Dictionary<string, string> { { "UserTextbox", account }, { "PwdTextbox", password }, { "LogonButton", "Sign in" } });
            // When no ErrorLabel span is found, the failed Match yields an empty group, so the
            // result is "".
            return Regex.Match(b.Html, "<span id=\"ErrorLabel\"[^>]*>([^<]*)<").Groups[1].Value;
        }

        [Fact]
        public void SignInTellsWrongPasswordUnknownAccountAndTheLicence()
        {
            Assert.Equal("The password is not correct.", SignIn("admin", "wrong"));
            Assert.Equal("The account does not exist.", SignIn("nobody", "admin"));
            // Only the case of the account name differs from the admin sign-in used elsewhere, yet
            // the licence message comes back instead of either error above.
            Assert.Equal("The user licence does not allow this sign-in. Register a licence key.", SignIn("ADMIN", "admin"));
        }

        [Fact]
        public void MainFrameShowsTheAccountTheMenuAndTheTree()
        {
            // The theme chosen at sign-in is the one the page takes.
            Browser b = new Browser("admin", "GR");
            // The second Browser argument picks the theme, and the page's stylesheet must follow
            // it.
            b.Get("Default.aspx");
            Assert.Contains("App_Themes/GR/GR.css", b.Html);
            Assert.Contains("<span id=\"LabelUser\">admin</span>", b.Html);
            Assert.Contains("src=\"/Navigator/DeviceTree.aspx\"", b.Html);
            Assert.Contains("href=\"/Admin/WsUser/UserList.aspx\" target=\"MidPane\"", b.Html);
        }

        static string NodeIndex(Browser b, string value)
        {
            // data-i must directly precede data-v. The value is escaped so that pipes in values
            // such as "device|5|" match literally. Without a match the result is "".
            return Regex.Match(b.Html, "data-i=\"(\\d+)\" data-v=\"" + Regex.Escape(value) + "\"").Groups[1].Value;
        }

        /// <summary>Selects a node as a click does and sends the tree's Ajax request.</summary>
        static void Ajax(Browser b, string selectedValue, string argument)
        {
            // The field value "N||" selects node N, as the tree posts on a click.
            b.Post(new Dictionary<string, string> { { "TreeView", NodeIndex(b, selectedValue) + "||" } }, "RadAjaxManager1", argument);
        }

        /// <summary>
        /// Opens, in another browser, the page that a context menu's item opens on a node: the item must be in
        /// that menu, and its address is joined as Menu_Click joins it.
        /// </summary>
        static string OpenFromMenu(Browser tree, string menu, string item, string type, int id, string text)
        {
            // The tempered pattern keeps the search inside the menu's element up to its first
            // </div>, so an item belonging to another menu does not satisfy it.
            Assert.Matches("id=\"" + menu + "\"(?:(?!</div>)[\\s\\S])*data-v=\"" + item + "\"", tree.Html);
            string url = "";
            // The OpenPage argument is split at " + ". n.id, n.type and encodeURIComponent(n.text)
            // are replaced by the given values, and every other part loses its quotes. For
            // example, 'X.aspx?id=' + n.id with id 42 yields X.aspx?id=42.
            foreach (string part in Regex.Match(tree.Html, "v == '" + item + "'\\) OpenPage\\((.*?)\\);").Groups[1].Value.Split(new[] { " + " }, StringSplitOptions.None))
                url += part == "n.id" ? id.ToString() : part == "n.type" ? type : part == "encodeURIComponent(n.text)" ? Uri.EscapeDataString(text) : part.Trim('\'');
            // A fresh admin Browser leaves the tree browser's Html in place for later lookups.
            return new Browser("admin").Get("Navigator/" + url);
        }

        [Fact]
        public void TreeListsAddsMovesSwitchesAndDeletes()
        {
            // The folder row is inserted directly under parent 1, with item_type 2 and -1 for its
            // child and sibling links.
            int folder = Convert.ToInt32(Site.Sql("INSERT INTO DeviceMap (parent_id, display_name, item_type, child_id, next_sib, prev_sib) " +
                "VALUES (1, 'tree-folder', 2, -1, -1, -1); SELECT LAST_INSERT_ID()"));
            int device = Site.AddDevice("tree-device", "127.0.0.1");
            try
            {
                Browser b = new Browser("admin");
                b.Get("Navigator/DeviceTree.aspx");
                Assert.Contains(">tree-folder</a>", b.Html);
                Assert.Contains(">tree-device</a>", b.Html);
                Assert.Contains("data-v=\"NewSensor_Linux\"", b.Html);

                // Sending "Linux" on the device node creates a Linux sensor. Its id is written
                // into the CallbackParam input, and its node appears in the tree.
                Ajax(b, "device|" + device + "|", "Linux");
                int sensor = Convert.ToInt32(Site.Sql("SELECT s_id FROM Sensor WHERE d_id = @p0 AND ui_plugin_name = 'Linux'", device));
                Assert.Contains("value=\"" + sensor + "\"", Regex.Match(b.Html, "<input[^>]*id=\"CallbackParam\"[^>]*>").Value);
                Assert.Contains("data-v=\"sensor|" + sensor + "|Linux\"", b.Html);
                string sensorName = (string)Site.Sql("SELECT sensor_name FROM Sensor WHERE s_id = @p0", sensor);
                Assert.Contains("Reports of tree-device / " + sensorName, OpenFromMenu(b, "SensorMenu", "Reports", "sensor", sensor, sensorName));
                Assert.Contains("Problems of tree-device", OpenFromMenu(b, "DeviceMenu", "Problems", "device", device, "tree-device"));

                // A manager of all devices, whose tree offers none of these, changes nothing by sending them.
                Site.Sql("INSERT INTO WebAdmin (wa_account, wa_name, wr_id, wt_id) VALUES ('treemanager', 'Manager', 2, 1)");
                Browser m = new Browser("treemanager");
                m.Get("Navigator/DeviceTree.aspx");
                Ajax(m, "device|" + device + "|", "Linux");
                Ajax(m, "device|" + device + "|", "UpdateMonitorFlagOff|device|" + device);
                // A move is a TreeView postback of "d:" plus the encoded source value, ":" and the
                // encoded target value.
                m.Post(new Dictionary<string, string>(), "TreeView", "d:" + Uri.EscapeDataString("device|" + device + "|") + ":" + Uri.EscapeDataString("folder|" + folder + "|"));
                Ajax(m, "sensor|" + sensor + "|Linux", "DeleteSensor");
                Ajax(m, "device|" + device + "|", "DeleteDevice");
                // One query covers all four attempts: the sensor still exists, monitoring is still
                // 1, and the device still sits under parent 1. Any attempt that took effect breaks
                // "1|1|1".
                Assert.Equal("1|1|1", Site.Sql("SELECT CONCAT_WS('|', COUNT(*), MIN(s.monitoring), MIN(m.parent_id)) FROM DeviceMap m JOIN Sensor s ON s.d_id = m.d_id WHERE m.d_id = @p0", device));

                Ajax(b, "device|" + device + "|", "UpdateMonitorFlagOff|device|" + device);
                Assert.Equal(0, Convert.ToInt32(Site.Sql("SELECT monitoring FROM Sensor WHERE s_id = @p0", sensor)));

                b.Post(new Dictionary<string, string>(), "TreeView", "d:" + Uri.EscapeDataString("device|" + device + "|") + ":" + Uri.EscapeDataString("folder|" + folder + "|"));
                Assert.Equal(folder, Convert.ToInt32(Site.Sql("SELECT parent_id FROM DeviceMap WHERE d_id = @p0", device)));

                Ajax(b, "sensor|" + sensor + "|Linux", "DeleteSensor");
                Assert.Null(Site.Sql("SELECT s_id FROM Sensor WHERE s_id = @p0", sensor));
                // DeleteDevice on the folder also removes the device just moved into it.
                Ajax(b, "folder|" + folder + "|", "DeleteDevice");
                Assert.Null(Site.Sql("SELECT d_id FROM DeviceMap WHERE d_id IN (@p0, @p1)", folder, device));
            }
            finally
            {
                // Both ids are deleted again in case the test stopped before its own deletes.
                Site.Sql("DELETE FROM DeviceMap WHERE d_id IN (@p0, @p1)", device, folder);
                Site.Sql("DELETE FROM WebAdmin WHERE wa_account = 'treemanager'");
            }
        }

        [Fact]
        public void OwnAccountSeesOnlyItsDevices()
        {
            int mine = Site.AddDevice("own-mine", "127.0.0.1"), other = Site.AddDevice("own-other", "127.0.0.1");
            // The account gets wt_id 2 and, below, a WebAdminDevice row for one of the two devices
            // only.
            int waId = Convert.ToInt32(Site.Sql("INSERT INTO WebAdmin (wa_account, wa_password, wa_name, wr_id, wt_id) VALUES ('treeown', '', 'Own', 2, 2); SELECT LAST_INSERT_ID()"));
            try
            {
                Site.Sql("INSERT INTO WebAdminDevice (wa_id, d_id) VALUES (@p0, @p1)", waId, mine);
                string html = new Browser("treeown").Get("Navigator/DeviceTree.aspx");
                Assert.Contains(">own-mine</a>", html);
                Assert.DoesNotContain(">own-other</a>", html);
                // This account's tree also lacks the New Folder item.
                Assert.DoesNotContain("data-v=\"NewFolder\"", html);
            }
            finally
            {
                Site.Sql("DELETE FROM WebAdmin WHERE wa_id = @p0", waId);
                Site.Sql("DELETE FROM DeviceMap WHERE d_id IN (@p0, @p1)", mine, other);
            }
        }

        [Fact]
        public void HelpOpensTheTopicOfItsIndex()
        {
            Browser b = new Browser("admin");
            b.Get("Help/Help.aspx?index=SensorInfo");
            Assert.Contains("class=\"rtSel\"><span class=\"rtTog\"></span><a href=\"/Help/HelpView.aspx?index=en/SensorInfo\"", b.Html);
            Assert.Contains("src=\"/Help/HelpView.aspx?index=en/SensorInfo\"", b.Html);
            Assert.Contains("<h3>Sensor settings</h3>", b.Get("Help/HelpView.aspx?index=en/SensorInfo"));
            // A relative path reaching outside the help folder must return no topic heading.
            Assert.DoesNotContain("<h3>", b.Get("Help/HelpView.aspx?index=../web.config"));
            Assert.Contains("WELTENO 5.1", b.Get("Help/Info.aspx"));
        }
    }
}
