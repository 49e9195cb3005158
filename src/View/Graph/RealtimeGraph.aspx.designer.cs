public partial class View_Graph_RealtimeGraph
{
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::System.Web.UI.WebControls.TextBox cpUpdateData;
    protected global::System.Web.UI.WebControls.TextBox cpLastTime;
    protected global::Telerik.WebControls.RadAjaxTimer RadAjaxTimer1;
    protected global::Telerik.WebControls.RadComboBox UpdateComboBox;
}
