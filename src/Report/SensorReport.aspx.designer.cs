public partial class Report_SensorReport
{
    protected global::System.Web.UI.WebControls.Label LabelTitle;
    protected global::System.Web.UI.WebControls.Localize Localize2;
    protected global::Telerik.WebControls.RadGrid RadGridReport;
}
