#pragma warning disable 1591

/// <summary>
/// Option_PoArchive class.
/// </summary>
public class Option_PoArchive : global::System.Web.UI.UserControl {
    
    /// <summary>
    /// Localize4 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize4;
    
    /// <summary>
    /// Image2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Image Image2;
    
    /// <summary>
    /// Localize1 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize1;
    
    /// <summary>
    /// Localize2 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize2;
    
    /// <summary>
    /// ArchiveFor control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.TextBox ArchiveFor;
    
    /// <summary>
    /// Localize3 control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Localize Localize3;
    
    /// <summary>
    /// Apply control.
    /// </summary>
    /// <remarks>
    /// Auto-generated field.
    /// To modify move field declaration from designer file to code-behind file.
    /// </remarks>
    protected global::System.Web.UI.WebControls.Button Apply;
    
    /// <summary>
    /// Nothing in this control reads or sets _disabled; ApplyDisabled acts on the button itself.
    /// </summary>
    protected bool _disabled;
    
    /// <summary>
    /// Profile property.
    /// </summary>
    /// <remarks>
    /// Auto-generated property.
    /// </remarks>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    /// <remarks>
    /// Auto-generated property.
    /// </remarks>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    /// <summary>
    /// Write-only switch for the save button; it touches Apply directly, so it must be set after
    /// the child controls exist. Setting true disables Apply, false enables it.
    /// </summary>
    public bool ApplyDisabled {
        set {
            Apply.Enabled = !value;
        }
    }
    
    protected void Page_PreInit(object sender, global::System.EventArgs e) {
        // Throws a NullReferenceException when the request carries no "Theme" cookie. The theme
        // can only be assigned in PreInit; later stages are too late.
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }
    
    protected void Page_Load(object sender, global::System.EventArgs e) {
        // Loading only on the first request keeps an edited, posted-back value in ArchiveFor from
        // being overwritten before Apply_Click reads it.
        if (!IsPostBack) {
            LoadConfigData();
        }
    }
    
    private void LoadConfigData() {
        global::System.Data.SqlClient.SqlConnection connection = new global::System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        global::TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData configData = new global::TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData(connection);
        // The interval is shown as the raw stored string under the "arch_interval" key, with no
        // parsing or formatting.
        ArchiveFor.Text = configData["arch_interval"];
    }
    
    protected void Apply_Click(object sender, global::System.EventArgs e) {
        global::System.Data.SqlClient.SqlConnection connection = new global::System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        global::TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData configData = new global::TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData(connection);
        // The text is stored as typed under "arch_interval", so an empty or non-numeric entry is
        // saved as it stands; nothing here validates the range. The key must match the one read in
        // LoadConfigData.
        configData["arch_interval"] = ArchiveFor.Text;
    }
}
