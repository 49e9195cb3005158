public partial class Sensor_Snmp_MonitoringInfo
{
	protected Admin_WsUser_RoleManager RoleManager1;
	protected System.Web.UI.WebControls.Image SensorImage;
	protected System.Web.UI.WebControls.Localize Localize1;
	protected System.Web.UI.WebControls.Label SensorLabel;
	protected System.Web.UI.WebControls.Localize Localize2;
	protected Telerik.WebControls.RadTreeView CatalogTreeView;
	protected System.Web.UI.WebControls.Button AddButton;
	protected System.Web.UI.WebControls.Button DelButton;
	protected System.Web.UI.WebControls.Button RefreshButton;
	protected Help_HelpButtonControl HelpButton;
	protected System.Web.UI.WebControls.Button AnalysisButton;
	protected System.Web.UI.WebControls.Label LicenseErrorLabel;
	protected System.Web.UI.WebControls.Localize Localize3;
	protected Telerik.WebControls.RadGrid PropGrid;
	protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
	protected System.Web.UI.WebControls.Image Image1;
	protected Telerik.WebControls.AjaxLoadingPanel AjaxLoadingPanel1;
	protected System.Web.UI.HtmlControls.HtmlForm form1;
}
