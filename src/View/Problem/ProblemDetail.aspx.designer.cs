public partial class View_Problem_ProblemDetail
{
    protected global::System.Web.UI.WebControls.Button ListButton;
    protected global::System.Web.UI.WebControls.Label TitleLabel;
    protected global::System.Web.UI.WebControls.Label OccurTimeLabel;
    protected global::System.Web.UI.WebControls.Label ReviewLabel;
    protected global::System.Web.UI.WebControls.Image ReviewImage;
    protected global::System.Web.UI.WebControls.Label ReviewTimeLabel;
    protected global::System.Web.UI.WebControls.CheckBox ReviewCheckBox;
    protected global::System.Web.UI.WebControls.Label DeviceLabel;
    protected global::System.Web.UI.WebControls.Label SensorLabel;
    protected global::System.Web.UI.WebControls.Label VarLabel;
    protected global::System.Web.UI.WebControls.Label DescLabel;
    protected global::System.Web.UI.WebControls.Label RuleNameLabel;
    protected global::System.Web.UI.WebControls.TextBox RuleScriptTextBox;
    protected global::System.Web.UI.WebControls.TextBox CommentTextBox;
    protected global::System.Web.UI.WebControls.Label ReviewerLabel;
    protected global::Telerik.WebControls.RadGrid ActionGrid;
}
