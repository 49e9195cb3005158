public partial class View_Graph_CounterGraph
{
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::System.Web.UI.WebControls.Label TermLabel;
    protected global::System.Web.UI.WebControls.Label DescLabel;
    protected global::System.Web.UI.WebControls.Label UnitLabel;
    protected global::System.Web.UI.WebControls.Label ScaleLabel;
    protected global::System.Web.UI.WebControls.Label MinLabel;
    protected global::System.Web.UI.WebControls.Label MaxLabel;
    protected global::System.Web.UI.WebControls.Label AvgLabel;
    protected global::Telerik.WebControls.RadChart Chart;
    protected global::System.Web.UI.WebControls.CheckBox AutoScaleCheckBox;
}
