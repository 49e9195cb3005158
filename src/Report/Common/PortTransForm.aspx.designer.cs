public partial class Report_Common_PortTransForm
{
    protected System.Web.UI.HtmlControls.HtmlHead Head1;
    protected System.Web.UI.WebControls.Image Image1;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected Common_SelectSensorControl SelectSensorControl1;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.RadioButton ReportTypeButton1;
    protected System.Web.UI.WebControls.RadioButton ReportTypeButton2;
    protected System.Web.UI.WebControls.RadioButton ReportTypeButton3;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected Telerik.WebControls.RadDatePicker BeginDate;
    protected System.Web.UI.WebControls.Button OkButton;
    protected System.Web.UI.WebControls.Button PrevButton;
    protected System.Web.UI.HtmlControls.HtmlForm form1;
}
