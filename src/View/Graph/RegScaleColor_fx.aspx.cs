/*
 * Shows one graph counter's name, unit, scale and line color, and saves a new scale and color for
 * it. On first load, Page_Load reads "type" and "id" from the request and picks one of four
 * loaders by type, which fill the values from the first returned row. It then fills the labels,
 * the color picker and the scale list. On Apply, the chosen scale text is parsed back to a double
 * and the color is turned into a Win32 integer, then the update call that matches the type writes
 * both for the same id. A type other than the four known ones leaves the defaults on screen, and
 * Apply then writes nothing.
 */
using System;
using System.Data;
using System.Drawing;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using TORVINIA.WELTENO.DataStore;
using System.Data.SqlTypes;

/// <summary>
/// RegScaleColor ÀÇ ¿ä¾àÀÔ´Ï´Ù.
/// </summary>
public class View_Graph_RegScaleColor_fx : System.Web.UI.Page, IRequiresSessionState
{
	protected HtmlHead Head1;
	protected Telerik.WebControls.Tab Tab1;
	protected Telerik.WebControls.RadTabStrip RadTabStrip1;
	protected Localize Localize3;
	protected Label NameLabel;
	protected Localize Localize4;
	protected Label UnitLabel;
	protected Localize Localize1;
	protected Telerik.WebControls.RadComboBox ScaleComboBox;
	protected Localize Localize2;
	protected View_Graph_ColorPickerControl ColorPicker;
	protected Telerik.WebControls.PageView PageView1;
	protected Telerik.WebControls.RadMultiPage RadMultiPage1;
	protected Button ApplyButton;
	protected Button CancelButton;
	protected HtmlForm form1;

	/// <summary>
	/// Set in Page_Load on every request, postbacks included, so ApplyButton_Click, which runs
	/// after Page_Load, sees the current type and id.
	/// </summary>
	protected string _counterType;
	protected int _counterId;

	protected System.Web.Profile.DefaultProfile Profile
	{
		get { return (System.Web.Profile.DefaultProfile) Context.Profile; }
	}

	protected ASP.global_asax ApplicationInstance
	{
		get { return (ASP.global_asax) Context.ApplicationInstance; }
	}

	protected void Page_PreInit(Object sender, EventArgs e)
	{
		// The theme has to be set in PreInit, when the Theme cookie is present.
		HttpCookie themeCookie = Request.Cookies["Theme"];
		// With no cookie, the page keeps whatever theme it is configured with.
		if (themeCookie != null)
			this.Page.Theme = themeCookie.Value;
	}

	protected void Page_Load(object sender, System.EventArgs e)
	{
		// Get parameter values
		_counterType = WebParam.GetStrParamValue("type");
		_counterId   = WebParam.GetIntParamValue("id");

		if (!IsPostBack)
		{
			string cName, cUnit;
			double cScale;
			int    cLineColor;

			// These defaults stay when the type is unknown or no row is found: empty name and
			// unit, scale 1, and color 0, which FromWin32 turns into black.
			cName = cUnit = "";
			cScale = 1;
			cLineColor = 0;

			switch (_counterType)
			{
				case "highperf":
					GetWmiHighPerfData(_counterId, out cName, out cUnit, out cScale, out cLineColor);
					break;

				case "property":
					GetWmiPropertyData(_counterId, out cName, out cUnit, out cScale, out cLineColor);
					break;

				case "snmpget":
					GetSnmpGetData(_counterId, out cName, out cUnit, out cScale, out cLineColor);
					break;

				case "internet":
					GetInternetProtocolData(_counterId, out cName, out cUnit, out cScale, out cLineColor);
					break;
			}

			// Set Data
			NameLabel.Text = cName;
			UnitLabel.Text = cUnit;
			// Colors are stored as Win32 integers; FromWin32 here and ToWin32 in ApplyButton_Click
			// convert between that form and Color.
			ColorPicker.SelectedColor = ColorTranslator.FromWin32(cLineColor);
			BuildScaleList(cScale);
		}
	}

	#region Button Event Handlers

	protected void ApplyButton_Click(object sender, System.EventArgs e)
	{
		// The item text comes from BuildScaleList, so "0.0000001" parses back to 1e-7 and "1000.0"
		// to 1000.
		double cScale = double.Parse(ScaleComboBox.SelectedItem.Text);
		int cColor = ColorTranslator.ToWin32(ColorPicker.SelectedColor);

		// Update
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		try
		{
			conn.Open();

			switch (_counterType)
			{
				case "highperf":
					// Counter Graph Setup - WMI Window Performance Update Scale
					Sosp.CounterGraphPerfUpdateScale(conn, _counterId, cScale, cColor);
					break;

				case "property":
					// Counter Graph Setup -  WMI Property Update Scale
					Sosp.CounterGraphPropUpdateScale(conn, _counterId, cScale, cColor);
					break;

				case "snmpget":
					// Counter Graph Setup - SNMP Get Update Scale
					Sosp.CounterGraphSnmpUpdateScale(conn, _counterId, cScale, cColor);
					break;

				case "internet":
					// Counter Graph Setup - Telnet, Web Server Update Scale
					Sosp.CounterGraphInetpUpdateScale(conn, _counterId, cScale, cColor);
					break;
			}
		}
		finally
		{
			// Closing in finally releases the connection even when the update throws.
			conn.Close();
		}

		// FireFoxÀÇ °æ¿ì window.close()°¡ Á¤»óÀûÀ¸·Î µ¿ÀÛÇÏÁö ¾Ê¾Æ RefreshOpener()¸¦ È£ÃâÇÏ°í window.close() ½ÇÇà
		// setValue() ÀÌ¿ëÇÏ¸é PostBack 2¹ø ´õ ¹ß»ýÇÏ°í IEÀÇ °æ¿ì ÇÑ¹ø ´õ PostBack µÊ.
		// window.opener.location ÀÌ¿ëÇÏ¸é ¾È µÊ.
		System.Web.HttpBrowserCapabilities browser = Request.Browser;

		// The script is registered only for Firefox; other browsers get no script from this
		// handler.
		if (browser.Browser == "Firefox")
		{
			string cScriptStr = "<script language=JavaScript>RefreshOpener(); window.close();</script>";
			if (!IsClientScriptBlockRegistered("clientScript"))
			{
				RegisterClientScriptBlock("clientScript", cScriptStr);
			}
		}
}

	#endregion

	private void BuildScaleList(double scale)
	{
		// Fifteen powers of ten, from 1e-7 up to 1e7.
		double[] cItemList = new double[] {0.0000001, 0.000001, 0.00001, 0.0001, 0.001, 0.01, 0.1, 1, 10, 100, 1000, 10000, 100000, 1000000, 10000000};

		for (int i = 0; i < cItemList.GetLength(0); ++i)
		{
			// The format always keeps at least one decimal and allows up to seven, so 1 shows as
			// "1.0", 1e-7 as "0.0000001" and 10000000 as "10000000.0".
			ScaleComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem(string.Format("{0:0.0######}", cItemList[i])));

			// The comparison is exact, so a stored scale that matches none of the fifteen values
			// leaves SelectedIndex unset here.
			if (scale == cItemList[i])
			{
				ScaleComboBox.SelectedIndex = ScaleComboBox.Items.Count - 1;
			}
		}
	}

	/// <summary>
	/// Each of the four loaders follows the same pattern: it sets defaults, runs one query by id,
	/// and copies fields from the first row only if the first table has any rows.
	/// </summary>
	private void GetWmiHighPerfData(int counterId, out string name, out string unit, out double scale, out int color)
	{
		name = unit = "";
		scale = 1;
		color = 0;

		// Counter Graph Setup - WMI Window Performance Item Select By Id
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = Sosp.CounterGraphPerfItemSelectById(conn, counterId);

		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];

			// ToString turns DBNull into "", so a null and an empty instance both give the bare
			// item name; otherwise the name becomes "item (instance)", for example "A (B)".
			if (dr["gp_inst"].ToString() == "")
			{
				name = (string) dr["gp_itemname"];
			}
			else
			{
				name = string.Format("{0} ({1})", (string) dr["gp_itemname"], (string) dr["gp_inst"]);
			}
			unit = (string) dr["gp_unit"];
			// The unboxing casts need non-null values of exactly these types; a value of another
			// numeric type would throw InvalidCastException.
			scale = (double) dr["gp_scale"];
			color = (int) dr["gp_linecolor"];
		}
	}

	/// <summary>
	/// Same pattern as GetWmiHighPerfData, reading from the property item query.
	/// </summary>
	private void GetWmiPropertyData(int counterId, out string name, out string unit, out double scale, out int color)
	{
		name = unit = "";
		scale = 1;
		color = 0;

		// Counter Graph Setup - WMI Property Item Select By Id
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = Sosp.CounterGraphPropItemSelectById(conn, counterId);

		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];

			if (dr["gp_inst"].ToString() == "")
			{
				name = (string) dr["gp_itemname"];
			}
			else
			{
				name = string.Format("{0} ({1})", (string) dr["gp_itemname"], (string) dr["gp_inst"]);
			}
			unit = (string) dr["gp_unit"];
			scale = (double) dr["gp_scale"];
			color = (int) dr["gp_linecolor"];
		}
	}

	/// <summary>
	/// Same pattern as GetWmiHighPerfData, reading from the SNMP get item query.
	/// </summary>
	private void GetSnmpGetData(int counterId, out string name, out string unit, out double scale, out int color)
	{
		name = unit = "";
		scale = 1;
		color = 0;

		// Counter Graph Setup - SNMP Get Item Select By Id
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = Sosp.CounterGraphSnmpItemSelectById(conn, counterId);

		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];

			if (dr["gp_inst"].ToString() == "")
			{
				name = (string) dr["gp_itemname"];
			}
			else
			{
				name = string.Format("{0} ({1})", (string) dr["gp_itemname"], (string) dr["gp_inst"]);
			}
			unit = (string) dr["gp_unit"];
			scale = (double) dr["gp_scale"];
			color = (int) dr["gp_linecolor"];
		}
	}

	/// <summary>
	/// Same pattern as GetWmiHighPerfData, reading from the internet protocol item query used for
	/// the "internet" type.
	/// </summary>
	private void GetInternetProtocolData(int counterId, out string name, out string unit, out double scale, out int color)
	{
		name = unit = "";
		scale = 1;
		color = 0;

		// Counter Graph Setup - Telnet, Web Server Item Select By Id
		SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

		DataSet ds = Sosp.CounterGraphInetpItemSelectById(conn, counterId);

		if (ds.Tables[0].Rows.Count > 0)
		{
			DataRow dr = ds.Tables[0].Rows[0];

			if (dr["gp_inst"].ToString() == "")
			{
				name = (string) dr["gp_itemname"];
			}
			else
			{
				name = string.Format("{0} ({1})", (string) dr["gp_itemname"], (string) dr["gp_inst"]);
			}
			unit = (string) dr["gp_unit"];
			scale = (double) dr["gp_scale"];
			color = (int) dr["gp_linecolor"];
		}
	}

}
