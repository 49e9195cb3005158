using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using System.Web.Profile;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using Telerik.WebControls;

using TORVINIA.WELTENO.DataStore;

public class View_Event_EventDetail : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState
{
    protected Localize Localize1;
    protected Tab Tab1;
    protected RadTabStrip RadTabStrip1;
    protected Localize Localize2;
    protected Label LabelLog;
    protected Localize Localize3;
    protected Label LabelDateTime;
    protected Localize Localize4;
    protected Label LabelSource;
    protected Localize Localize5;
    protected Label LabelCategory;
    protected Localize Localize6;
    protected System.Web.UI.WebControls.Image EventImage;
    protected Label LabelEventType;
    protected Localize Localize7;
    protected Label LabelUser;
    protected Localize Localize8;
    protected Label LabelComputer;
    protected Localize Localize9;
    protected Label LabelDescription;
    protected PageView PageView1;
    protected RadMultiPage RadMultiPage1;
    protected Button ListButton;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected HtmlForm form1;

    protected string _type;
    protected int _id;
	protected int _evtvId;
	protected int _page;

	protected DefaultProfile Profile
	{
        get { return (DefaultProfile)Context.Profile; }
	}

	protected ASP.global_asax ApplicationInstance 
	{
        get { return (ASP.global_asax)Context.ApplicationInstance; }
	}

    protected void Page_PreInit(object sender, EventArgs e)
    {
        // The theme must be set in PreInit, since ASP.NET applies themes before Load.
        HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null)
        {
            Page.Theme = themeCookie.Value;
        }
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        _type = WebParam.GetStrParamValue("type");
        _id = WebParam.GetIntParamValue("id", 0);
		_evtvId = WebParam.GetIntParamValue("evtvid", 0);
		_page = WebParam.GetIntParamValue("page", 0);

        // The entry is loaded only on the first request; on postback the labels keep their values
        // from view state.
        if (!IsPostBack)
        {
			SqlConnection dsCn = new SqlConnection(GlobalConfig.ConnString);
            DataSet ds = Sosp.WmiEventValueSelectById2(dsCn, _evtvId);

            // Only exactly one matching row fills the labels; zero rows leave every label at its
            // markup default.
            if (ds.Tables["WmiEventValue"].Rows.Count == 1)
            {
                DataRow rw = ds.Tables["WmiEventValue"].Rows[0];

				// The casts to string assume the columns are never DBNull; a null value in the row
				// would throw here.
				LabelLog.Text = Server.HtmlEncode((string) rw["evt_logfile"]);
				LabelDateTime.Text = Server.HtmlEncode(rw["event_datetime"].ToString());
				LabelSource.Text = Server.HtmlEncode((string) rw["event_source"]);
                // The raw category is encoded before the empty check, so an empty value still maps
                // to the localized placeholder while any text is shown encoded.
                LabelCategory.Text = GetCategory(Server.HtmlEncode((string)rw["event_category"]));
				// The type name comes from the cached XML, not the database, so it is shown
				// without HTML encoding.
				LabelEventType.Text = GetEventType((int)rw["event_type"]);				
				EventImage.ImageUrl = GetEventImage((int)rw["event_type"]);
				// Encoding runs after GetUser so the "N/A" and "SYSTEM" replacements are compared
				// against the raw stored value.
				LabelUser.Text = Server.HtmlEncode(GetUser((string)rw["event_user"]));
				LabelComputer.Text = Server.HtmlEncode((string) rw["event_computer"]);
				LabelDescription.Text = Server.HtmlEncode((string)rw["event_desc"]);
            }
        }
    }

    // -------------------------------------------------------------------------
	// Property:	EventTypeData
	// Purpose:		This function read event type from file into dataview &
	//				save into cache
	// Parameters:	none
	// Return:		DataView
	// Remarks:		For each event type, we need to display the event name.
	//				This information can be read from .xml file.
	//				We do not want to access disk everytime we request the name.
	//				Therefore we read once and save into cache.
	// -------------------------------------------------------------------------
	protected DataView EventTypeData
	{
        get
        {
            string filePath = (string)this.GetLocalResourceObject("EventTypeFile");
            HttpContext context = HttpContext.Current;

            // Look for DataView in the Cache
            DataView dv = (DataView)context.Cache[filePath];

            if (dv == null)
            {
                // Not found in Cache -- create DataView
                // Create the Physical file name
                string physicalFilePath = context.Request.MapPath(filePath);

                DataSet ds = new DataSet();
                ds.ReadXml(physicalFilePath);
                // Only the first table of the XML is used; it must hold Value, Name and Image
                // columns for the lookups below.
                dv = new DataView(ds.Tables[0]);

                // Insert the new DataView in the Cache
                context.Cache[filePath] = dv;
            }

            // At this point, we're either returning the cached version,
            // or the newly-generated version (that will be in the cache the next time)
            return dv;
        }
	}

	// -------------------------------------------------------------------------
	// Function:	GetEventType
	// Purpose:		This function convert value into string
	// Parameters:	evtType
	// Return:		string
	// Remarks:		none
	// -------------------------------------------------------------------------
	protected string GetEventType(int evtType)
	{
		// Select with the event type number builds a filter such as "Value=2"; when nothing
		// matches, an empty string is returned rather than an error.
		DataRow[] rows = EventTypeData.Table.Select(string.Format("Value={0}",evtType));

		if (rows.GetLength(0) > 0) 
		{
			return (string) rows[0]["Name"];
		}
		else
			return "";
	}

    protected string GetEventImage(int evtType)
	{
		DataRow[] rows = EventTypeData.Table.Select(string.Format("Value={0}",evtType));

		if (rows.GetLength(0) > 0) 
		{
            // The image name from the XML is joined to a fixed folder, so "error.gif" becomes
            // "~/Images/View/Event/error.gif"; with no match the URL is empty.
            return "~/Images/View/Event/" + (string)rows[0]["Image"];
		}
		else
			return "";
	}

    protected string GetCategory(string category)
    {
        if (category.Length < 1)
        {
            return (string)GetLocalResourceObject("emtpyCategory");
        }
        else
            return category;
    }

    protected string GetUser(string user)
    {
        if (user.Length < 1)
        {
            return "N/A";
        }
        else
        {
            string u = user;

            // The built-in local system account is shortened for display; any other account name
            // passes through unchanged.
            if (u == "NT AUTHORITY\\SYSTEM")
            {
                u = "SYSTEM";
            }
            return u;
        }
    }
}
