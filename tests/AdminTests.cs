extern alias web;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using Xunit;
using web::TORVINIA.WELTENO.DataStore;
using web::TORVINIA.WELTENO.Crypt;
using SqlConnection = web::System.Data.SqlClient.SqlConnection;

namespace Welteno.Tests
{
    /// <summary>Users, password, licence list, service control and alert groups and templates, through the pages.</summary>
    public class AdminTests
    {
        internal static Dictionary<string, string> Fields(params string[] pairs)
        {
            Dictionary<string, string> d = new Dictionary<string, string>();
            for (int i = 0; i < pairs.Length; i += 2)
                d[pairs[i]] = pairs[i + 1];
            return d;
        }

        /// <summary>Posts the grid row's image button (delete) of the row holding the given text.</summary>
        internal static string ClickRowImage(Browser b, string rowText)
        {
            // Singleline lets the dot cross line breaks, and the (?!</tr>) guards keep the match
            // inside one row, so text in another row never selects this row's button.
            Match row = Regex.Match(b.Html, "<tr[^>]*>(?:(?!</tr>).)*" + Regex.Escape(rowText) + "(?:(?!</tr>).)*</tr>", RegexOptions.Singleline);
            Assert.True(row.Success, rowText + " not listed");
            string name = Regex.Match(row.Value, "<input type=\"image\" name=\"([^\"]+)\"").Groups[1].Value;
            Assert.NotEqual("", name);
            // An image input submits its click point as name.x and name.y, and ASP.NET raises the
            // button's click only when these fields are present. The coordinate values do not
            // matter.
            return b.Post(Fields(name + ".x", "1", name + ".y", "1"));
        }

        static int AddUser(string account, string password, int role, int type)
        {
            using (SqlConnection conn = new SqlConnection(Site.ConnString))
            {
                conn.Open();
                int waId;
                Sosp.WebAdminInsert(conn, account, CryptPassword.Encrypt(password), "Test " + account, role, type, out waId);
                return waId;
            }
        }

        static string Unique(string prefix)
        {
            // Ticks count 100 ns steps, so the 8-digit suffix wraps every 10 seconds. Two calls
            // within the same tick give the same name.
            return prefix + (DateTime.Now.Ticks % 100000000);
        }

        [Fact]
        public void UserIsEditedWithDevicesAndDeleted()
        {
            string account = Unique("u");
            int waId = AddUser(account, "pw", 3, 1);
            int deviceId = Site.AddDevice(Unique("dev"), "127.0.0.1");
            try
            {
                Browser b = new Browser("admin");
                b.Get("Admin/WsUser/UserList.aspx");
                Assert.Contains(account, b.Html);
                // The admin row must carry no image button, so that row offers no delete.
                Assert.DoesNotMatch("<td>admin</td>(?:(?!</tr>).)*type=\"image\"", b.Html);

                b.Get("Admin/WsUser/UserForm.aspx?id=" + waId + "&action=modify");
                // The tree writes each node's depth-first index as data-i and its Value as data-v.
                // The device node is found by its id and its index is read from there.
                int index = int.Parse(Regex.Match(b.Html, "data-i=\"(\\d+)\" data-v=\"" + deviceId + "\"").Groups[1].Value);
                // The tree's hidden field reads selected|expanded|checked. For example, "||7"
                // selects nothing, expands nothing and checks only node 7.
                b.Post(Fields("RadComboBoxRole", "1", "RadComboBoxUserType", "1", "RadTreeViewDevice", "||" + index, "DeviceAddButton", "Add"));
                b.Post(Fields("TextBoxName", "Edited " + account, "OkButton", "OK"));
                Assert.EndsWith("UserList.aspx", b.Url.AbsolutePath);
                Assert.Contains("Edited " + account, b.Html);
                Assert.Equal(2, Convert.ToInt32(Site.Sql("SELECT wr_id FROM WebAdmin WHERE wa_id = @p0", waId)));
                Assert.Equal(2, Convert.ToInt32(Site.Sql("SELECT wt_id FROM WebAdmin WHERE wa_id = @p0", waId)));
                Assert.Equal(deviceId, Convert.ToInt32(Site.Sql("SELECT d_id FROM WebAdminDevice WHERE wa_id = @p0", waId)));

                // The closing </td> stops a longer account name that starts with this one from
                // matching.
                ClickRowImage(b, "<td>" + account + "</td>");
                Assert.DoesNotContain(account, b.Html);
                Assert.Null(Site.Sql("SELECT wa_id FROM WebAdmin WHERE wa_id = @p0", waId));
            }
            finally
            {
                // Cleanup runs even when an assert fails. A DELETE that finds no row does nothing,
                // so rows the test already removed cause no error.
                Site.Sql("DELETE FROM WebAdmin WHERE wa_id = @p0", waId);
                Site.Sql("DELETE FROM DeviceMap WHERE d_id = @p0", deviceId);
                Site.Sql("DELETE FROM Device WHERE d_id = @p0", deviceId);
            }
        }

        [Fact]
        public void ViewerMayLookButNotChange()
        {
            string account = Unique("v");
            int waId = AddUser(account, "pw", 3, 1);
            try
            {
                // The test signs in as the new account, not admin, so every check below applies to
                // that account's role.
                Browser b = new Browser(account);
                b.Get("Admin/WsUser/UserList.aspx");
                Assert.EndsWith("RoleError.aspx", b.Url.AbsolutePath);
                b.Get("Admin/Option/AlertList.aspx");
                Assert.Matches("name=\"AddButton\"[^>]*disabled=\"disabled\"", b.Html);
                b.Get("Option/Options.aspx");
                Assert.Matches("name=\"PoEmail1\\$Apply\"[^>]*disabled=\"disabled\"", b.Html);
                Assert.DoesNotContain("PoSchForm.aspx?id=", b.Html);
            }
            finally
            {
                Site.Sql("DELETE FROM WebAdmin WHERE wa_id = @p0", waId);
            }
        }

        [Fact]
        public void NewUserIsRefusedByTheUserLicence()
        {
            Browser b = new Browser("admin");
            b.Get("Admin/WsUser/UserForm.aspx?action=new");
            Assert.Contains("The user licence allows no more users.", b.Html);
            Assert.Matches("name=\"OkButton\"[^>]*disabled=\"disabled\"", b.Html);
        }

        [Fact]
        public void OwnPasswordIsChangedAndSignInAnswersToIt()
        {
            string account = Unique("p");
            int waId = AddUser(account, "old", 3, 1);
            try
            {
                Browser b = new Browser(account);
                b.Get("Admin/WsUser/ChangePwd.aspx");
                b.Post(Fields("TextBoxPwd", "correct-horse-battery", "TextBoxPwdConfirm", "other", "OkButton", "OK"));
                // With an empty onload the page ran no update script, so the mismatched
                // confirmation was refused.
                Assert.Contains("onload=\"\"", b.Html);
                b.Post(Fields("TextBoxPwd", "correct-horse-battery", "TextBoxPwdConfirm", "correct-horse-battery", "OkButton", "OK"));
                Assert.Contains("onload=\"PostProcessForUpdate()\"", b.Html);

                Browser anon = new Browser();
                anon.Get("logon.aspx");
                // The old password and a near miss must both fail. The new password must get past
                // the password check and stop only at the licence, which proves the stored
                // password was changed.
                anon.Post(Fields("UserTextbox", account, "PwdTextbox", "old", "LogonButton", "Sign in"));
                Assert.Contains("The password is not correct.", anon.Html);
                anon.Post(Fields("UserTextbox", account, "PwdTextbox", "correct-horse-baNOPE", "LogonButton", "Sign in"));
                Assert.Contains("The password is not correct.", anon.Html);
                anon.Post(Fields("UserTextbox", account, "PwdTextbox", "correct-horse-battery", "LogonButton", "Sign in"));
                Assert.Contains("The user licence does not allow this sign-in.", anon.Html);
            }
            finally
            {
                Site.Sql("DELETE FROM WebAdmin WHERE wa_id = @p0", waId);
            }
        }

        [Fact]
        public void LicenceListShowsStoredKeysAndRefusesANewOne()
        {
            // The count is taken before the insert, so the later asserts hold whatever keys the
            // table already has.
            int before = Convert.ToInt32(Site.Sql("SELECT COUNT(*) FROM License"));
            int licId = Convert.ToInt32(Site.Sql("INSERT INTO License (lic_key, lic_type, lic_count) VALUES ('ABCDEFGHIJKLMNOPQRSTU', 'User', 5); SELECT LAST_INSERT_ID()"));
            try
            {
                Browser b = new Browser("admin");
                b.Get("Admin/Option/License.aspx");
                // The 21-character key shows as three groups of seven: ABCDEFGHIJKLMNOPQRSTU
                // becomes ABCDEFG-HIJKLMN-OPQRSTU.
                Assert.Contains("ABCDEFG-HIJKLMN-OPQRSTU", b.Html);

                b.Post(Fields(), "LicenseGrid$ct$AddButton");
                // The insert row's control names carry the grid's naming prefix, so they are read
                // from the page instead of written here.
                string key = Regex.Match(b.Html, "name=\"([^\"]*KeyTextBox)\"").Groups[1].Value;
                string insert = Regex.Match(b.Html, "name=\"([^\"]*InsertButton)\"").Groups[1].Value;
                b.Post(Fields(key, "AAAAAAA-BBBBBBB-CCCCCCC", insert, "Register"));
                Assert.Contains("This is not a valid licence key.", b.Html);
                // The refused key adds no row, so only the key inserted above is counted.
                Assert.Equal(before + 1, Convert.ToInt32(Site.Sql("SELECT COUNT(*) FROM License")));

                ClickRowImage(b, "ABCDEFG-HIJKLMN-OPQRSTU");
                Assert.DoesNotContain("ABCDEFG-HIJKLMN-OPQRSTU", b.Html);
                Assert.Equal(before, Convert.ToInt32(Site.Sql("SELECT COUNT(*) FROM License")));
            }
            finally
            {
                Site.Sql("DELETE FROM License WHERE lic_id = @p0", licId);
            }
        }

        [Fact]
        public void ServiceIsStoppedAndStartedThroughWmi()
        {
            Browser b = new Browser("admin");
            b.Get("Admin/Option/ServiceControl.aspx");
            Dictionary<string, string> login = Fields("TextBoxServer", "localhost", "TextBoxAccount", "administrator", "TextBoxPwd", "secret");
            login["StopButton"] = "Stop";
            b.Post(login);
            Assert.Contains("<span id=\"LabelStatus\">Stopped</span>", b.Html);
            // Stop is removed so that this post names only the Start button.
            login.Remove("StopButton");
            login["StartButton"] = "Start";
            b.Post(login);
            Assert.Contains("<span id=\"LabelStatus\">Running</span>", b.Html);

            // An unreachable host must show the RPC error on the page.
            b.Post(Fields("TextBoxServer", "nohost", "StatusButton", "Status"));
            Assert.Contains("RPC server is unavailable", b.Html);
        }

        [Fact]
        public void AlertGroupIsCreatedEditedAndDeleted()
        {
            string name = Unique("alert");
            Browser b = new Browser("admin");
            b.Get("Admin/Option/AlertList.aspx");
            // The list's tree must hold a node of value 1, which the form below uses as atid.
            Assert.Contains("data-v=\"1\"", b.Html);
            try
            {
                b.Get("Admin/Option/AlertForm.aspx?action=new&atid=1");
                // Each Add is its own postback. Both recipients must survive until OK stores them
                // in alert_param.
                b.Post(Fields("RecvComboBox", "ops@example.com", "AddButton", "Add"));
                b.Post(Fields("RecvComboBox", "dba@example.com", "AddButton", "Add"));
                b.Post(Fields("TextBoxName", name, "TextBoxDesc", "first", "OkButton", "OK"));
                Assert.EndsWith("AlertList.aspx", b.Url.AbsolutePath);
                string param = (string)Site.Sql("SELECT alert_param FROM Alert WHERE alert_name = @p0", name);
                Assert.Contains("ops@example.com", param);
                Assert.Contains("dba@example.com", param);

                // The link is taken from the list, so it carries whatever query string the page
                // builds for this alert.
                string link = Regex.Match(b.Html, "href='(AlertForm.aspx\\?[^']*)'>" + name + "<").Groups[1].Value;
                b.Get("Admin/Option/" + link);
                Assert.Contains("dba@example.com", b.Html);
                b.Post(Fields("TextBoxName", name + "x", "TextBoxDesc", "second", "OkButton", "OK"));
                Assert.Equal("second", Site.Sql("SELECT alert_desc FROM Alert WHERE alert_name = @p0", name + "x"));

                // The trailing < makes the name end at the tag, so a longer name cannot match.
                ClickRowImage(b, name + "x<");
                Assert.Null(Site.Sql("SELECT alert_id FROM Alert WHERE alert_name = @p0", name + "x"));
            }
            finally
            {
                // Both names are removed, because a failure can come before or after the rename.
                Site.Sql("DELETE FROM Alert WHERE alert_name IN (@p0, @p1)", name, name + "x");
            }
        }

        [Fact]
        public void TemplateIsCreatedEditedAndDeletedButBuiltInOnesStay()
        {
            string name = Unique("tmpl");
            Browser b = new Browser("admin");
            b.Get("Admin/Option/ActionTmplForm.aspx?atid=1&action=modify");
            // A built-in template opens with OK disabled.
            Assert.Matches("name=\"OkButton\"[^>]*disabled=\"disabled\"", b.Html);
            try
            {
                b.Get("Admin/Option/ActionTmplForm.aspx?action=new");
                b.Post(Fields("TextBoxName", name, "TextBoxDesc", "d", "TextBoxScript", "echo 1", "OkButton", "OK"));
                Assert.EndsWith("ActionTemplates.aspx", b.Url.AbsolutePath);
                int atId = Convert.ToInt32(Site.Sql("SELECT at_id FROM AlertTmplate WHERE at_name = @p0", name));
                // No row with id 1, 2 or 3 may carry a delete image button.
                Assert.DoesNotMatch("<td>[123]</td>(?:(?!</tr>).)*type=\"image\"", b.Html);

                b.Get("Admin/Option/ActionTmplForm.aspx?atid=" + atId + "&action=modify");
                b.Post(Fields("TextBoxName", name, "TextBoxDesc", "d", "TextBoxScript", "<b>%MSG%</b><br>", "OkButton", "OK"));
                // Markup and the %MSG% token must be stored exactly as posted.
                Assert.Equal("<b>%MSG%</b><br>", Site.Sql("SELECT at_script FROM AlertTmplate WHERE at_id = @p0", atId));

                ClickRowImage(b, "<td>" + atId + "</td>");
                Assert.Null(Site.Sql("SELECT at_id FROM AlertTmplate WHERE at_id = @p0", atId));
            }
            finally
            {
                // Cleanup goes by name, because atId is not known if the test fails before reading
                // it.
                Site.Sql("DELETE FROM AlertTmplate WHERE at_name = @p0", name);
            }
        }
    }
}
