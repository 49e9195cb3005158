public partial class Sensor_Rule_ActionUserDefinedInfo
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected Telerik.WebControls.Tab Tab1;
    protected Telerik.WebControls.Tab Tab2;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected System.Web.UI.WebControls.TextBox DescTextBox;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.TextBox ScriptTextBox;
    protected Telerik.WebControls.PageView PageView1;
    protected Sensor_Rule_ActionConditionControl ActionCondition;
    protected Telerik.WebControls.PageView PageView2;
    protected Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected System.Web.UI.WebControls.Button ApplyButton;
    protected System.Web.UI.WebControls.Button ListButton;
    protected Help_HelpButtonControl HelpButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
