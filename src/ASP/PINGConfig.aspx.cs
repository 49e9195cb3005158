/*
 * Edits the ping settings of one sensor; the only setting is a data size, kept as the size
 * attribute of a data element inside the sensor's stored XML. Page_Load reads the query parameters
 * into fields on every request. On the first request only, it fills the text box either from
 * defaults (new sensor) or from the stored XML. ApplyButton_Click rebuilds the XML from the text
 * box through GetXmlConfig, hands it to CommonConfig1 to create or update, records a sensor-modify
 * notification and redirects to the monitoring page.
 */
#pragma warning disable 1591

namespace ASP {
    using System;
    using System.CodeDom;
    using System.Data;
    using System.Data.SqlClient;
    using System.Drawing;
    using System.Web;
    using System.Web.Caching;
    using System.Web.SessionState;
    using System.Web.Security;
    using System.Web.Profile;
    using System.Web.UI;
    using System.Web.UI.WebControls;
    using System.Web.UI.WebControls.WebParts;
    using System.Web.UI.HtmlControls;
    using System.Xml;
    
    
    /// <summary>
    /// IRequiresSessionState marks the page as needing read-write session access during the
    /// request.
    /// </summary>
    public class Sensor_InetPro_PINGConfig : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        /// <summary>
        /// Receives the sensor id in InitUiByRole.
        /// </summary>
        protected global::Admin_WsUser_RoleManager RoleManager1;
        
        protected global::System.Web.UI.WebControls.Image Image1;
        
        protected global::System.Web.UI.WebControls.Localize Localize1;
        
        protected global::Telerik.WebControls.Tab Tab1;
        
        protected global::Telerik.WebControls.Tab Tab2;
        
        protected global::Telerik.WebControls.RadTabStrip RadTabStrip1;
        
        protected global::Sensor_InetPro_CommonConfig CommonConfig1;
        
        protected global::Telerik.WebControls.PageView PageView1;
        
        protected global::System.Web.UI.WebControls.Localize Localize2;
        
        protected global::System.Web.UI.WebControls.Image Image2;
        
        protected global::System.Web.UI.WebControls.Localize Localize3;
        
        protected global::System.Web.UI.WebControls.Localize Localize4;
        
        protected global::System.Web.UI.WebControls.Localize Localize5;
        
        /// <summary>
        /// Carries the size value both ways: LoadConfig writes the stored attribute into it, and
        /// GetXmlConfig reads it back when saving.
        /// </summary>
        protected global::System.Web.UI.WebControls.TextBox DataSizeTextBox;
        
        protected global::System.Web.UI.WebControls.RangeValidator RangeValidator1;
        
        protected global::System.Web.UI.WebControls.Localize Localize6;
        
        protected global::Telerik.WebControls.PageView PageView2;
        
        protected global::Telerik.WebControls.RadMultiPage RadMultiPage1;
        
        protected global::System.Web.UI.WebControls.Button ApplyButton;
        
        protected global::System.Web.UI.WebControls.Button ListButton;
        
        protected global::Help_HelpButtonControl HelpButtonControl1;
        
        protected global::System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// True only when the "new" parameter equals "true"; it selects InitConfig over LoadConfig
        /// on first load and CreateConfig over UpdateConfig on Apply.
        /// </summary>
        protected bool _new;
        
        /// <summary>
        /// Sensor id from the "sensor" parameter, used for the title, the role manager, the
        /// notification and the redirect.
        /// </summary>
        protected int _sensorId;
        
        /// <summary>
        /// Sensor name from the "name" parameter, shown in the title and passed on in the redirect
        /// URL.
        /// </summary>
        protected string _sensorName;
        
        /// <summary>
        /// Id from the "id" parameter; LoadConfig uses it to fetch the stored XML row.
        /// </summary>
        protected int _inetpId;
        
        #line hidden
        /// <summary>
        /// Profile property.
        /// </summary>
        protected global::System.Web.Profile.DefaultProfile Profile {
            get {
                // Casts the request's profile to DefaultProfile; the cast throws if a different
                // profile type is configured.
                return ((global::System.Web.Profile.DefaultProfile)(Context.Profile));
            }
        }
        
        /// <summary>
        /// ApplicationInstance property.
        /// </summary>
        protected global::ASP.global_asax ApplicationInstance {
            get {
                // Casts the running application object to the application's global_asax type.
                return ((global::ASP.global_asax)(Context.ApplicationInstance));
            }
        }
        
        /// <summary>
        /// The theme can only be assigned in PreInit, and a later assignment throws; without a
        /// Theme cookie the page keeps its configured theme.
        /// </summary>
        protected void Page_PreInit(object sender, System.EventArgs e) {
            #line 21 "..\..\Sensor\InetPro\PINGConfig.aspx"
            System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
            if (themeCookie != null)
                this.Page.Theme = themeCookie.Value;
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Runs on every request, postbacks included, and before control event handlers, so the
        /// four fields are always filled when ApplyButton_Click reads them.
        /// </summary>
        protected void Page_Load(object sender, System.EventArgs e) {
            #line 23 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // The comparison is ordinal and case-sensitive, so "True" or "1" count as false.
            _new = WebParam.GetStrParamValue("new") == "true" ;
            
            #line default
            #line hidden
            
            #line 24 "..\..\Sensor\InetPro\PINGConfig.aspx"
            _sensorId = WebParam.GetIntParamValue("sensor");
            
            #line default
            #line hidden
            
            #line 25 "..\..\Sensor\InetPro\PINGConfig.aspx"
            _sensorName = WebParam.GetStrParamValue("name", "");
            
            #line default
            #line hidden
            
            #line 26 "..\..\Sensor\InetPro\PINGConfig.aspx"
            _inetpId = WebParam.GetIntParamValue("id");
            
            #line default
            #line hidden
            
            #line 28 "..\..\Sensor\InetPro\PINGConfig.aspx"
            Sensor sensor = new Sensor();
            
            #line default
            #line hidden
            
            #line 29 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // The device display name is looked up from the sensor id, not taken from a separate
            // parameter.
            string devDisplayName = sensor.GetDeviceDisplayName (_sensorId);
            
            #line default
            #line hidden
            
            #line 30 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // Both names are HTML-encoded before going into the Localize text. Example: resource
            // text "Ping", device "srv<1>" and sensor "a&b" give "Ping (srv&lt;1&gt;/a&amp;b)".
            Localize1.Text = string.Format("{0} ({1}/{2})", GetLocalResourceObject("Localize1Resource1.Text"), HttpUtility.HtmlEncode(devDisplayName), HttpUtility.HtmlEncode(_sensorName));
            
            #line default
            #line hidden
            
            #line 32 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // Filling the controls only on the first request keeps a posted-back size value from
            // being overwritten by the stored one before Apply reads it.
            if (! IsPostBack ) {
                
            #line default
            #line hidden
                
                #line 33 "..\..\Sensor\InetPro\PINGConfig.aspx"
                if (_new) {
                    
                #line default
                #line hidden
                    
                    #line 34 "..\..\Sensor\InetPro\PINGConfig.aspx"
                    // InitConfig does nothing, so a new sensor starts with whatever the markup
                    // puts in DataSizeTextBox.
                    InitConfig();
                    
                #line default
                #line hidden
                    
                    #line 35 "..\..\Sensor\InetPro\PINGConfig.aspx"
                } else {
                    
                #line default
                #line hidden
                    
                    #line 36 "..\..\Sensor\InetPro\PINGConfig.aspx"
                    LoadConfig();
                    
                #line default
                #line hidden
                    
                    #line 37 "..\..\Sensor\InetPro\PINGConfig.aspx"
                }
                
            #line default
            #line hidden
                
                #line 38 "..\..\Sensor\InetPro\PINGConfig.aspx"
                // Runs once, after the text box has been filled, on the first request only.
                InitUiByRole();
                
            #line default
            #line hidden
                
                #line 39 "..\..\Sensor\InetPro\PINGConfig.aspx"
            }
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Only the Viewer role loses the Apply button; every other role keeps it enabled.
        /// </summary>
        private void InitUiByRole() {
            #line 42 "..\..\Sensor\InetPro\PINGConfig.aspx"
            RoleManager1.SensorId = _sensorId;
            
            #line default
            #line hidden
            
            #line 43 "..\..\Sensor\InetPro\PINGConfig.aspx"
            if (WebUser.CurrentUser.Role == WebUser.AdminInfo.AdminRole.Viewer) {
                
            #line default
            #line hidden
                
                #line 44 "..\..\Sensor\InetPro\PINGConfig.aspx"
                ApplyButton.Enabled = false;
                
            #line default
            #line hidden
                
                #line 45 "..\..\Sensor\InetPro\PINGConfig.aspx"
            }
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Saves first, then records the notification, then redirects; Redirect with endResponse
        /// true ends the request, so nothing placed after it would run.
        /// </summary>
        protected void ApplyButton_Click(object sender, System.EventArgs e) {
            #line 47 "..\..\Sensor\InetPro\PINGConfig.aspx"
            if (_new) {
                
            #line default
            #line hidden
                
                #line 48 "..\..\Sensor\InetPro\PINGConfig.aspx"
                CreateConfig();
                
            #line default
            #line hidden
                
                #line 49 "..\..\Sensor\InetPro\PINGConfig.aspx"
            } else {
                
            #line default
            #line hidden
                
                #line 50 "..\..\Sensor\InetPro\PINGConfig.aspx"
                UpdateConfig();
                
            #line default
            #line hidden
                
                #line 51 "..\..\Sensor\InetPro\PINGConfig.aspx"
            }
            
            #line default
            #line hidden
            
            #line 53 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // The connection is created here and passed to StaNotifyInsert without being opened by
            // this method.
            SqlConnection conn = new SqlConnection (GlobalConfig.ConnString);
            
            #line default
            #line hidden
            
            #line 54 "..\..\Sensor\InetPro\PINGConfig.aspx"
            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.SensorModify, _sensorId, WebUser.CurrentUser.Account);
            
            #line default
            #line hidden
            
            #line 55 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // Example: sensor id 12 and name "cpu" give "MonitoringInfo.aspx?id=12&name=cpu".
            Response.Redirect("MonitoringInfo.aspx?id=" + _sensorId + "&name=" + _sensorName, true);
            
            #line default
            #line hidden
        }
        
        protected void InitConfig() {
        }
        
        /// <summary>
        /// Reads the row whose key is _inetpId and copies the size attribute into the text box. No
        /// row, or XML that fails to parse, leaves the text box as it was.
        /// </summary>
        protected void LoadConfig() {
            #line 61 "..\..\Sensor\InetPro\PINGConfig.aspx"
            SqlConnection conn = new SqlConnection (GlobalConfig.ConnString);
            
            #line default
            #line hidden
            
            #line 62 "..\..\Sensor\InetPro\PINGConfig.aspx"
            // Only the first row of the first table is ever read.
            System.Data.DataSet ds = TORVINIA.WELTENO.DataStore.Sosp.InternetProtocolSelectById(conn, _inetpId);
            
            #line default
            #line hidden
            
            #line 63 "..\..\Sensor\InetPro\PINGConfig.aspx"
            if (ds.Tables [0].Rows.Count > 0) {
                
            #line default
            #line hidden
                
                #line 65 "..\..\Sensor\InetPro\PINGConfig.aspx"
                System.Data.DataRow row = ds.Tables [0].Rows[0];
                
            #line default
            #line hidden
                
                #line 66 "..\..\Sensor\InetPro\PINGConfig.aspx"
                // The ip_config column holds the whole XML document as text.
                string ipConfig = (string)row["ip_config"]; 
                
            #line default
            #line hidden
                
                #line 68 "..\..\Sensor\InetPro\PINGConfig.aspx"
                try {
                    
            #line default
            #line hidden
                    
                    #line 70 "..\..\Sensor\InetPro\PINGConfig.aspx"
                    XmlDocument xmlDoc = new XmlDocument();
                    
            #line default
            #line hidden
                    
                    #line 71 "..\..\Sensor\InetPro\PINGConfig.aspx"
                    xmlDoc.LoadXml(ipConfig);
                    
            #line default
            #line hidden
                    
                    #line 72 "..\..\Sensor\InetPro\PINGConfig.aspx"
                    // Only direct children of the root element are checked, and when several are
                    // named "data" the last one's size wins. Example: <protocol name="ping"><data
                    // size="32"></data></protocol> puts "32" in the box.
                    foreach (XmlNode node in xmlDoc.DocumentElement) {
                        
            #line default
            #line hidden
                        
                        #line 73 "..\..\Sensor\InetPro\PINGConfig.aspx"
                        if (node.Name == "data") {
                            
            #line default
            #line hidden
                            
                            #line 74 "..\..\Sensor\InetPro\PINGConfig.aspx"
                            DataSizeTextBox.Text = node.Attributes["size"].Value;
                            
            #line default
            #line hidden
                            
                            #line 75 "..\..\Sensor\InetPro\PINGConfig.aspx"
                        }
                        
            #line default
            #line hidden
                        
                        #line 76 "..\..\Sensor\InetPro\PINGConfig.aspx"
                    }
                    
            #line default
            #line hidden
                    
                    #line 77 "..\..\Sensor\InetPro\PINGConfig.aspx"
                } catch (XmlException) {
                    
            #line default
            #line hidden
                    
                    #line 78 "..\..\Sensor\InetPro\PINGConfig.aspx"
                }
                
            #line default
            #line hidden
                
                #line 79 "..\..\Sensor\InetPro\PINGConfig.aspx"
            }
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Used for a new sensor; CommonConfig1 receives the XML string built from the current text
        /// box.
        /// </summary>
        protected void CreateConfig() {
            #line 84 "..\..\Sensor\InetPro\PINGConfig.aspx"
            CommonConfig1.CreateInetpConfig(GetXmlConfig());
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Used for an existing sensor, with the same XML that CreateConfig would send.
        /// </summary>
        protected void UpdateConfig() {
            #line 89 "..\..\Sensor\InetPro\PINGConfig.aspx"
            CommonConfig1.UpdateInetpConfig(GetXmlConfig());
            
            #line default
            #line hidden
        }
        
        /// <summary>
        /// Starts from a fixed template with an empty size, sets the attribute to the text box
        /// value through SensorXmlConfig and returns the serialized document. Example: a box
        /// holding "64" yields &lt;protocol name="ping"&gt;&lt;data
        /// size="64"&gt;&lt;/data&gt;&lt;/protocol&gt;. If an XmlException is thrown, the template
        /// with the empty size is returned instead.
        /// </summary>
        protected string GetXmlConfig () {
            #line 94 "..\..\Sensor\InetPro\PINGConfig.aspx"
            string xmlConfig = "<protocol name=\"ping\">" +
                "<data size=\"\"></data>" +
                "</protocol>";
            
            #line default
            #line hidden
            
            #line 98 "..\..\Sensor\InetPro\PINGConfig.aspx"
            try {
                
            #line default
            #line hidden
                
                #line 100 "..\..\Sensor\InetPro\PINGConfig.aspx"
                XmlDocument xmlDoc = new XmlDocument();
                
            #line default
            #line hidden
                
                #line 101 "..\..\Sensor\InetPro\PINGConfig.aspx"
                xmlDoc.LoadXml(xmlConfig);
                
            #line default
            #line hidden
                
                #line 102 "..\..\Sensor\InetPro\PINGConfig.aspx"
                SensorXmlConfig config = new SensorXmlConfig(xmlDoc);
                
            #line default
            #line hidden
                
                #line 104 "..\..\Sensor\InetPro\PINGConfig.aspx"
                // FindFirstChildNode looks up the data element whose size attribute is then set.
                XmlNode pingNode = config.FindFirstChildNode ("data");
                
            #line default
            #line hidden
                
                #line 106 "..\..\Sensor\InetPro\PINGConfig.aspx"
                config.SetAttrValue (pingNode, "size", DataSizeTextBox.Text);
                
            #line default
            #line hidden
                
                #line 108 "..\..\Sensor\InetPro\PINGConfig.aspx"
                // xmlConfig is replaced only after every step above has succeeded, which keeps the
                // template as the fallback.
                xmlConfig = xmlDoc.OuterXml;
                
            #line default
            #line hidden
                
                #line 109 "..\..\Sensor\InetPro\PINGConfig.aspx"
            } catch (XmlException) {
                
            #line default
            #line hidden
                
                #line 110 "..\..\Sensor\InetPro\PINGConfig.aspx"
            }
            
            #line default
            #line hidden
            
            #line 111 "..\..\Sensor\InetPro\PINGConfig.aspx"
            return xmlConfig;
            
            #line default
            #line hidden
        }
    }
}

#pragma warning restore 1591
