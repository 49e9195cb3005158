public partial class Report_Wmi_EventForm
{
    protected global::Telerik.WebControls.RadDatePicker BeginDate;
    protected global::Telerik.WebControls.RadComboBox EventFileCombo;
    protected global::Telerik.WebControls.RadComboBox EventTypeCombo;
    protected global::System.Web.UI.WebControls.CheckBox PcCheckBox;
    protected global::System.Web.UI.WebControls.RadioButton ReportTypeButton1;
    protected global::System.Web.UI.WebControls.RadioButton ReportTypeButton2;
    protected global::System.Web.UI.WebControls.RadioButton ReportTypeButton3;
    protected global::Common_SelectSensorControl SelectSensorControl1;
}
