public partial class Sensor_InetPro_CommonConfig : System.Web.UI.UserControl {
    protected System.Web.UI.WebControls.Localize Localize3;
    
    protected System.Web.UI.WebControls.Image Image1;
    
    protected System.Web.UI.WebControls.Localize Localize8;
    
    protected System.Web.UI.WebControls.Localize Localize4;
    
    protected System.Web.UI.WebControls.TextBox NameTextBox;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator2;
    
    protected System.Web.UI.WebControls.Localize Localize1;
    
    protected System.Web.UI.WebControls.Localize Localize5;
    
    protected System.Web.UI.WebControls.TextBox IpTextBox;
    
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    
    protected System.Web.UI.WebControls.Localize Localize2;
    
    protected System.Web.UI.WebControls.Localize Localize6;
    
    protected Telerik.WebControls.RadComboBox ScaleComboBox;
    
    protected System.Web.UI.WebControls.Localize Localize7;
    
    protected System.Web.UI.WebControls.Label UnitLabel;
    
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
}
