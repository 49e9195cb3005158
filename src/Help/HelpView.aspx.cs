/*
 * Shows a help page by reading the .htm file named by the "index" parameter from this page's
 * folder and adding its text to PlaceHolder1, under the theme named in the "Theme" cookie.
 */
using System;
using System.IO;
using System.Web;
using System.Globalization;
using System.Web.UI;
using System.Web.UI.WebControls;

public partial class Help_HelpView : System.Web.UI.Page
{
    /// <summary>
    /// ASP.NET accepts a page theme only up to PreInit, so it is set here.
    /// </summary>
    protected void Page_PreInit(object sender, System.EventArgs e) {
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
            this.Page.Theme = themeCookie.Value;
    }

    protected void Page_Load(object sender, System.EventArgs e) {
        
        // For an English culture this gives "en/WhatsNew", which reads en/WhatsNew.htm.
        string DefaultKey = string.Format("{0}/WhatsNew", CultureInfo.CurrentCulture.TwoLetterISOLanguageName);

        string key = WebParam.GetStrParamValue("index", DefaultKey);

        if (!IsPostBack)
        {
            string path = MapPath(key + ".htm");

            string baseDir = Path.GetFullPath(MapPath("."));
            // Without the trailing separator, a base of "...\Help" would also prefix-match a
            // sibling folder such as "...\Help2".
            if (!baseDir.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseDir += Path.DirectorySeparatorChar;
            }

            try
            {
                // GetFullPath resolves ".." segments, so the prefix check below sees where the
                // file really is.
                string fullPath = Path.GetFullPath(path);
                // A file outside the base folder is not read, and the placeholder stays empty.
                if (fullPath.StartsWith(baseDir, StringComparison.OrdinalIgnoreCase))
                {
                    string content = System.IO.File.ReadAllText(fullPath);
                    this.PlaceHolder1.Controls.Add(new LiteralControl(content));
                }
            }
            catch
            {
            }
        }
    }
}
