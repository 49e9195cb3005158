/*
 * Renders a page whose theme comes from the request's Theme cookie; the load handler does nothing.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

public partial class RoleError : System.Web.UI.Page
{
  /// <summary>
  /// The theme is set here because ASP.NET accepts a Page.Theme assignment only during PreInit or
  /// earlier.
  /// </summary>
  protected void Page_PreInit(object sender, EventArgs e)
  {
    HttpCookie themeCookie = Request.Cookies["Theme"];
    // Without the cookie, the page keeps its configured theme.
    if (themeCookie != null)
    {
      this.Page.Theme = themeCookie.Value;
    }
  }
    protected void Page_Load(object sender, EventArgs e)
    {

    }
}
