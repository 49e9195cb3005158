public partial class Device_DeviceInfo
{
    protected Admin_WsUser_RoleManager RoleManager1;
    protected System.Web.UI.WebControls.Label TitleLabel;
    protected Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected System.Web.UI.WebControls.TextBox HostTextBox;
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    protected System.Web.UI.WebControls.TextBox DescTextBox;
    protected System.Web.UI.WebControls.TextBox WmiAuthorityTextBox;
    protected System.Web.UI.WebControls.TextBox WmiUserTextBox;
    protected System.Web.UI.WebControls.TextBox WmiPwdTextBox1;
    protected System.Web.UI.WebControls.Label PwdLabel;
    protected System.Web.UI.WebControls.DropDownList AuthComboBox;
    protected System.Web.UI.WebControls.DropDownList ImperComboBox;
    protected System.Web.UI.WebControls.Label LabelWMIStatus;
    protected System.Web.UI.WebControls.TextBox SnmpReadCmtTextBox;
    protected System.Web.UI.WebControls.TextBox SnmpWriteCmtTextBox;
    protected System.Web.UI.WebControls.DropDownList SnmpVerComboBox;
    protected System.Web.UI.WebControls.TextBox SnmpTimeoutTextBox;
    protected System.Web.UI.WebControls.TextBox SnmpRetryTextBox;
    protected System.Web.UI.WebControls.TextBox SnmpPortTextBox;
    protected System.Web.UI.WebControls.Label LabelSNMPStatus;
    protected System.Web.UI.WebControls.Label ErrorLabel;
    protected System.Web.UI.WebControls.Button ApplyButton;
}
