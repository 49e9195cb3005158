/*
 * Applies the user's theme from a cookie before the page initializes, then forwards sensor
 * requests elsewhere. On load it reads a sensor id and name from the request; a positive id loads
 * that sensor, fills in its stored name when none was given, and redirects to the sensor's own
 * edit-monitoring-item page with both values in the query string. Otherwise the page renders as
 * usual.
 */
#pragma warning disable 1591

/// <summary>
///Sensor_MonitoringInfo 的 class
///</summary>
public class Sensor_MonitoringInfo : global::System.Web.UI.Page, global::System.Web.SessionState.IRequiresSessionState {
    
    /// <summary>
    /// Profile 属性。
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance 属性。
    /// </summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    /// <summary>
    /// form1 控件。
    /// </summary>
    protected global::System.Web.UI.HtmlControls.HtmlForm form1;
    
    protected void Page_PreInit(object sender, global::System.EventArgs e) {
        // The theme is set in PreInit because ASP.NET only accepts a page theme change at this
        // stage.
        global::System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
        if (themeCookie != null) {
            this.Page.Theme = themeCookie.Value;
        }
    }
    
    protected void Page_Load(object sender, global::System.EventArgs e) {
        int sensorId = WebParam.GetIntParamValue("id");
        string sensorName = WebParam.GetStrParamValue("name");
        if (sensorId > 0) {
            Sensor sensor = Sensor.Create(sensorId);
            if (sensorName == "") {
                sensorName = sensor.Name;
            }
            string url = string.Format("{0}?id={1}&name={2}", sensor.GetEditMonitoringItemPage(), sensorId.ToString(), sensorName);
            // Passing true ends the response here, so the page is not rendered after the redirect.
            Response.Redirect(url, true);
        }
    }
    
    public Sensor_MonitoringInfo() {
    }
}
