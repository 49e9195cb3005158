public partial class View_Graph_AddToList_fx
{
    protected global::System.Web.UI.WebControls.TextBox TextBoxName;
    protected global::System.Web.UI.WebControls.TextBox TextBoxDesc;
}
