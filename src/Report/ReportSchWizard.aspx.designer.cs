public partial class Report_ReportSchWizard
{
    protected global::Telerik.WebControls.RadTabStrip RadTabStrip1;
    protected global::Telerik.WebControls.RadMultiPage RadMultiPage1;
    protected global::System.Web.UI.WebControls.TextBox TextBoxName;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDesc;
    protected global::System.Web.UI.WebControls.Button ButtonNext1;
    protected global::System.Web.UI.WebControls.Button ButtonNext2;
    protected global::System.Web.UI.WebControls.Button ButtonNext3;
    protected global::Telerik.WebControls.RadComboBox RadComboBoxSensor;
    protected global::Telerik.WebControls.RadComboBox RadComboBoxReport;
    protected global::System.Web.UI.HtmlControls.HtmlTableRow tablerow2;
    protected global::Common_SelectSensorControl SelectSensorControl1;
    protected global::Telerik.WebControls.RadComboBox EventFileCombo;
    protected global::Telerik.WebControls.RadComboBox EventTypeCombo;
    protected global::System.Web.UI.WebControls.RadioButton ReportTypeButton1;
    protected global::System.Web.UI.WebControls.RadioButton ReportTypeButton2;
    protected global::System.Web.UI.WebControls.RadioButton ReportTypeButton3;
    protected global::Telerik.WebControls.RadComboBox RecvComboBox;
    protected global::Telerik.WebControls.RadTreeView RecvList;
}
