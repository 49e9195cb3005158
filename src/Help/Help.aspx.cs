/*
 * Applies a theme from a cookie before the page builds, then on first load fills the help tree,
 * selects the topic named by culture language and "index" parameter, and shows it in the right
 * pane.
 */
using System;
using System.Web.UI;
using System.Globalization;

using Telerik.WebControls;


public partial class Help_Help : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
	/// <summary>
	/// A page theme can only be set during PreInit, so it is set here.
	/// </summary>
	protected void Page_PreInit(object sender, EventArgs e) {
		if (Request.Cookies["Theme"] != null) {
			Page.Theme = Request.Cookies["Theme"].Value;
		}
	}
	protected void Page_Load(object sender, EventArgs e) {
		// With an English culture and index=intro, the key is "en/intro".
		string strHelpIndex = string.Format("{0}/{1}", CultureInfo.CurrentCulture.TwoLetterISOLanguageName, WebParam.GetStrParamValue("index"));

		if (!(IsPostBack)) {
			ContentTreeView.LoadContentFile((string) GetLocalResourceObject("HelpXmlFile"));
			RadTreeNode CurrentHelpNode = ContentTreeView.FindNodeByValue(strHelpIndex);

			// If no node matches, nothing is selected and the pane's ContentUrl stays unchanged.
			if (CurrentHelpNode != null) {
				CurrentHelpNode.Selected = true;
				CurrentHelpNode.ExpandParentNodes();
				
				RightPane.ContentUrl = "HelpView.aspx?index=" + strHelpIndex;
			}
		}
	}
}
