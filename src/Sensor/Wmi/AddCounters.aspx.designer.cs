public partial class Sensor_Wmi_AddCounters
{
    protected global::System.Web.UI.WebControls.Image SensorImage;
    protected global::System.Web.UI.WebControls.Label SensorLabel;
    protected global::Telerik.WebControls.RadTreeView CatalogTreeView;
    protected global::System.Web.UI.WebControls.Button OKButton;
    protected global::Telerik.WebControls.RadGrid PropGrid;
}
