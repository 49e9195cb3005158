public partial class Report_ReportList
{
    protected global::Telerik.WebControls.RadGrid RadGridInetPro;
    protected global::Telerik.WebControls.RadGrid RadGridWindows;
    protected global::Telerik.WebControls.RadGrid RadGridLinux;
    protected global::Telerik.WebControls.RadGrid RadGridManagedSwitch;
}
