extern alias web;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Web.Hosting;
using System.Xml.Linq;
using System.Web.Security;
using MySqlConnector;

namespace Welteno.Tests
{
    /// <summary>
    /// The running site on 127.0.0.1:8080 and its database, as the tests use them.
    /// </summary>
    public static class Site
    {
        public static readonly string BaseUrl = "http://127.0.0.1:" + (Environment.GetEnvironmentVariable("PORT") ?? "8080") + "/";
        public static readonly string WebRoot = FindWebRoot();
        public static readonly string ConnString = XDocument.Load(Path.Combine(WebRoot, "web.config"))
            .Descendants("add").First(e => (string)e.Attribute("name") == "WELTENO50").Attribute("connectionString").Value;

        static string FindWebRoot()
        {
            string dir = Path.GetDirectoryName(typeof(Site).Assembly.Location);
            while (!Directory.Exists(Path.Combine(dir, "web")))
                dir = Path.GetDirectoryName(dir);
            return Path.Combine(dir, "web");
        }

        /// <summary>Runs the test's own SQL (rows that only the monitoring service or the licence would write).</summary>
        public static object Sql(string sql, params object[] values)
        {
            using (MySqlConnection conn = new MySqlConnection(ConnString))
            {
                conn.Open();
                MySqlCommand cmd = new MySqlCommand(sql, conn);
                for (int i = 0; i < values.Length; i++)
                    cmd.Parameters.AddWithValue("@p" + i, values[i]);
                return cmd.ExecuteScalar();
            }
        }

        /// <summary>A device under the tree's root, as the device licence keeps the pages from adding one.</summary>
        public static int AddDevice(string name, string host)
        {
            int id = Convert.ToInt32(Sql("INSERT INTO DeviceMap (parent_id, display_name, item_type, child_id, next_sib, prev_sib) " +
                "VALUES (1, @p0, 1, -1, -1, -1); SELECT LAST_INSERT_ID()", name));
            Sql("INSERT INTO Device (d_id, device_name, device_hostname, wmi_user_name, wmi_user_pwd) VALUES (@p0, @p1, @p2, 'administrator', @p3)",
                id, name, host, web::TORVINIA.WELTENO.Crypt.CryptPassword.Encrypt("secret"));
            return id;
        }

        /// <summary>A sensor of the given plugin on a device, with the given id or, when it is 0, the next one.</summary>
        public static int AddSensor(int deviceId, string plugin, string name, int id = 0)
        {
            return Convert.ToInt32(Sql("INSERT INTO Sensor (s_id, d_id, ui_plugin_name, svc_plugin_name, sensor_name, ext_config) " +
                "VALUES (@p3, @p0, @p1, @p1, @p2, ''); SELECT IF(@p3 = 0, LAST_INSERT_ID(), @p3)", deviceId, plugin, name, id));
        }

        /// <summary>An account of the given role with monitor type Own (wt_id 2), owning one device.</summary>
        public static void AddOwnAccount(string account, int role, int deviceId)
        {
            Sql("INSERT INTO WebAdmin (wa_account, wa_name, wr_id, wt_id) VALUES (@p0, @p0, @p1, 2)", account, role);
            Sql("INSERT INTO WebAdminDevice (wa_id, d_id) SELECT wa_id, @p1 FROM WebAdmin WHERE wa_account = @p0", account, deviceId);
        }

        /// <summary>
        /// How many points each line or area of the page's charts has, in the order drawn (an area's
        /// two closing corners left out). A chart spans 250 slots and a line runs to its last reading's.
        /// </summary>
        public static int[] LinePoints(string html)
        {
            return Regex.Matches(html, "<(polyline|polygon) points=\"([^\"]*)\"").Cast<Match>()
                .Select(m => m.Groups[2].Value.Trim().Split(' ').Length - (m.Groups[1].Value == "polygon" ? 2 : 0)).ToArray();
        }

        /// <summary>The forms-authentication cookie the logon page gives an account once the licence lets it in.</summary>
        public static Cookie SignInCookie(string account)
        {
            string dir = Path.Combine(Path.GetTempPath(), "welteno-signin");
            Directory.CreateDirectory(Path.Combine(dir, "bin"));
            File.Copy(Path.Combine(WebRoot, "web.config"), Path.Combine(dir, "web.config"), true);
            string dll = typeof(TicketMaker).Assembly.Location;
            File.Copy(dll, Path.Combine(dir, "bin", Path.GetFileName(dll)), true);
            TicketMaker maker = (TicketMaker)ApplicationHost.CreateApplicationHost(typeof(TicketMaker), "/", dir);
            string[] cookie = maker.Make(account);
            return new Cookie(cookie[0], cookie[1], "/", "127.0.0.1");
        }
    }

    public class TicketMaker : MarshalByRefObject
    {
        public string[] Make(string account)
        {
            FormsAuthenticationTicket ticket = new FormsAuthenticationTicket(2, account, DateTime.Now, DateTime.Now.AddHours(2), false, "");
            return new[] { FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket) };
        }
    }

    /// <summary>
    /// A browser on the site: keeps cookies, sends Accept-Language, and posts forms back with their
    /// hidden fields as WebForms expects.
    /// </summary>
    public class Browser
    {
        public readonly CookieContainer Cookies = new CookieContainer();
        public string Language = "en-US";
        public string Html = "";
        public Uri Url;

        /// <param name="theme">The theme cookie the logon page leaves; by default none, as once it has expired.</param>
        public Browser(string account = null, string theme = null)
        {
            if (theme != null)
                Cookies.Add(new Cookie("Theme", theme, "/", "127.0.0.1"));
            if (account != null)
                Cookies.Add(Site.SignInCookie(account));
        }

        public string Get(string path)
        {
            return Send(new Uri(new Uri(Site.BaseUrl), path), null);
        }

        /// <summary>Posts the current page's form with its hidden fields, the given fields and an event target.</summary>
        public string Post(IDictionary<string, string> fields, string eventTarget = "", string eventArgument = "")
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match m in Regex.Matches(Html, "<input[^>]*type=\"hidden\"[^>]*>", RegexOptions.IgnoreCase))
            {
                string name = Attr(m.Value, "name");
                if (name != null)
                    form[name] = WebUtility.HtmlDecode(Attr(m.Value, "value") ?? "");
            }
            form["__EVENTTARGET"] = eventTarget;
            form["__EVENTARGUMENT"] = eventArgument;
            foreach (KeyValuePair<string, string> f in fields)
                form[f.Key] = f.Value;
            string body = string.Join("&", form.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value)));
            Match action = Regex.Match(Html, "<form[^>]*action=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            Uri target = action.Success ? new Uri(Url, WebUtility.HtmlDecode(action.Groups[1].Value)) : Url;
            return Send(target, body);
        }

        static string Attr(string tag, string name)
        {
            Match m = Regex.Match(tag, "\\b" + name + "=\"([^\"]*)\"", RegexOptions.IgnoreCase);
            return m.Success ? m.Groups[1].Value : null;
        }

        string Send(Uri uri, string body)
        {
            HttpWebRequest req = (HttpWebRequest)WebRequest.Create(uri);
            req.CookieContainer = Cookies;
            req.Headers["Accept-Language"] = Language;
            req.Timeout = 180000;
            if (body != null)
            {
                req.Method = "POST";
                req.ContentType = "application/x-www-form-urlencoded";
                byte[] data = Encoding.UTF8.GetBytes(body);
                using (Stream s = req.GetRequestStream())
                    s.Write(data, 0, data.Length);
            }
            HttpWebResponse resp;
            try { resp = (HttpWebResponse)req.GetResponse(); }
            catch (WebException e) when (e.Response != null) { resp = (HttpWebResponse)e.Response; }
            using (resp)
            using (StreamReader r = new StreamReader(resp.GetResponseStream(), Encoding.UTF8))
            {
                Url = resp.ResponseUri;
                Html = r.ReadToEnd();
                if ((int)resp.StatusCode >= 500)
                    throw new Exception("HTTP " + (int)resp.StatusCode + " at " + Url + "\n" + Html);
            }
            return Html;
        }
    }
}
