/// <summary>
/// This user control lets a user view and edit the stored outgoing email settings: mail server,
/// account, password, sender name and address, charset and subject. On the first request, Page_Load
/// binds a fixed list of charsets to the combo box and then reads the saved values into the fields.
/// The list must be bound before the values are read, because the stored charset is matched against
/// its items. Apply_Click writes the fields back through the same configuration store and then
/// records a notification naming the current user. The password is only ever written, never read
/// back, and ApplyDisabled lets a host page turn off the Apply button.
/// </summary>
public class Option_PoEmail : System.Web.UI.UserControl {
    
    protected System.Web.UI.WebControls.Localize Localize12;
    protected System.Web.UI.WebControls.Image Image2;
    protected System.Web.UI.WebControls.Localize Localize1;
    protected System.Web.UI.WebControls.Localize Localize2;
    protected System.Web.UI.WebControls.Localize Localize3;
    protected System.Web.UI.WebControls.TextBox MailServer;
    protected System.Web.UI.WebControls.Localize Localize4;
    protected System.Web.UI.WebControls.TextBox MailAccount;
    protected System.Web.UI.WebControls.Localize Localize5;
    protected System.Web.UI.WebControls.TextBox MailPassword;
    protected System.Web.UI.WebControls.Localize Localize9;
    protected System.Web.UI.WebControls.Localize Localize10;
    protected System.Web.UI.WebControls.TextBox SenderName;
    protected System.Web.UI.WebControls.Localize Localize11;
    protected System.Web.UI.WebControls.TextBox SenderEmail;
    protected System.Web.UI.WebControls.Localize Localize6;
    protected System.Web.UI.WebControls.Localize Localize7;
    protected Telerik.WebControls.RadComboBox EncodingList;
    protected System.Web.UI.WebControls.RequiredFieldValidator RequiredFieldValidator1;
    protected System.Web.UI.WebControls.Localize Localize8;
    protected System.Web.UI.WebControls.TextBox Subject;
    protected System.Web.UI.WebControls.Button Apply;
    protected Help_HelpButtonControl HelpButtonControl1;
    protected bool _disabled;
    
    /// <summary>
    /// Profile property.
    /// </summary>
    protected global::System.Web.Profile.DefaultProfile Profile {
        get {
            return ((global::System.Web.Profile.DefaultProfile)(this.Context.Profile));
        }
    }
    
    /// <summary>
    /// ApplicationInstance property.
    /// </summary>
    protected global::ASP.global_asax ApplicationInstance {
        get {
            return ((global::ASP.global_asax)(this.Context.ApplicationInstance));
        }
    }
    
    /// <summary>
    /// Setting this to true disables the Apply button and false enables it. It has no getter, and
    /// it uses the Apply field, so it can be set only once the child controls exist.
    /// </summary>
    public bool ApplyDisabled {
        set {
            Apply.Enabled = !value;
        }
    }
    
    protected void Page_PreInit(object sender, System.EventArgs e) {
        // The theme comes from the value of the request's "Theme" cookie; ASP.NET accepts a change
        // to Page.Theme only up to the PreInit stage.
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }
    
    protected void Page_Load(object sender, System.EventArgs e) {
        // Loading only on the first request matters because on a postback view state brings back
        // the combo items and the edited text. Reloading then would overwrite the user's input
        // before Apply_Click reads it.
        if ((IsPostBack == false)) {
            // This must run before LoadConfigData, whose charset lookup searches these items.
            this.LoadEncodingList();
            this.LoadConfigData();
        }
    }
    
    /// <summary>
    /// Builds an in-memory DataSet holding one table named "Items". In each row, Value is the
    /// charset name that gets stored and Name is the label shown to the user. Rows keep the order
    /// they are added in.
    /// </summary>
    private void LoadEncodingList() {
        System.Data.DataSet ds = new System.Data.DataSet();
        System.Data.DataTable dt = new System.Data.DataTable("Items");
        ds.Tables.Add(dt);
        dt.Columns.Add("Value");
        dt.Columns.Add("Name");
        dt.Rows.Add(new string[] {
                    "windows-1256",
                    "Arabic (Windows)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-4",
                    "Baltic (ISO)"});
        dt.Rows.Add(new string[] {
                    "windows-1257",
                    "Baltic (Windows)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-2",
                    "Central European (ISO)"});
        dt.Rows.Add(new string[] {
                    "windows-1250",
                    "Central European (Windows)"});
        dt.Rows.Add(new string[] {
                    "euc-cn",
                    "Chinese (EUC)"});
        dt.Rows.Add(new string[] {
                    "gb2312",
                    "Chinese (GB2312)"});
        dt.Rows.Add(new string[] {
                    "hz-gb-2312",
                    "Chinese (HZ-GB-2312)"});
        dt.Rows.Add(new string[] {
                    "x-mac-chinesesimp",
                    "Chinese (x-mac-chinesesimp)"});
        dt.Rows.Add(new string[] {
                    "big5",
                    "Chinese (Big5)"});
        dt.Rows.Add(new string[] {
                    "x-chinese-cns",
                    "Chinese (x-Chinese-CNS)"});
        dt.Rows.Add(new string[] {
                    "x-Chinese-eten",
                    "Chinese (x-Chinese-Eten)"});
        dt.Rows.Add(new string[] {
                    "x-mac-chinesetrad",
                    "Chinese (x-mac-chinesetrad)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-5",
                    "Cyrillic (ISO)"});
        dt.Rows.Add(new string[] {
                    "koi8-r",
                    "Cyrillic (KOI8-R)"});
        dt.Rows.Add(new string[] {
                    "koi8-u",
                    "Cyrillic (KOI8-U)"});
        dt.Rows.Add(new string[] {
                    "windows-1251",
                    "Cyrillic (Windows)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-7",
                    "Greek (ISO)"});
        dt.Rows.Add(new string[] {
                    "windows-1253",
                    "Greek (Windows)"});
        dt.Rows.Add(new string[] {
                    "windows-1255",
                    "Hebrew (Windows)"});
        dt.Rows.Add(new string[] {
                    "iso-2022-jp",
                    "Japanese (iso-2022-jp)"});
        dt.Rows.Add(new string[] {
                    "euc-jp",
                    "Japanese (euc-jp)"});
        dt.Rows.Add(new string[] {
                    "shift_jis",
                    "Japanese (JIS)"});
        dt.Rows.Add(new string[] {
                    "x-mac-japanese",
                    "Japanese (x-mac-japanese)"});
        dt.Rows.Add(new string[] {
                    "iso-2022-kr",
                    "Korean (ISO)"});
        dt.Rows.Add(new string[] {
                    "euc-kr",
                    "Korean (EUC)"});
        dt.Rows.Add(new string[] {
                    "ks_c_5601-1987",
                    "Korean (KS_C_5601-1987)"});
        dt.Rows.Add(new string[] {
                    "x-mac-korean",
                    "Korean (x-mac-korean)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-15",
                    "Latin 9 (ISO)"});
        dt.Rows.Add(new string[] {
                    "windows-874",
                    "Thai (Windows)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-9",
                    "Turkish (ISO)"});
        dt.Rows.Add(new string[] {
                    "utf-7",
                    "Unicode (UTF-7)"});
        dt.Rows.Add(new string[] {
                    "utf-8",
                    "Unicode (UTF-8)"});
        dt.Rows.Add(new string[] {
                    "windows-1258",
                    "Vietnamese (Windows)"});
        dt.Rows.Add(new string[] {
                    "iso-8859-1",
                    "Western European (ISO)"});
        // DataMember must equal the table name given above, or the combo box cannot find the rows
        // to bind.
        EncodingList.DataMember = "Items";
        EncodingList.DataTextField = "Name";
        EncodingList.DataValueField = "Value";
        EncodingList.DataSource = ds;
        EncodingList.DataBind();
    }
    
    /// <summary>
    /// Each box is filled from its configuration key through a new connection. The "email_passwd"
    /// key is never read here, so the password box always starts blank.
    /// </summary>
    private void LoadConfigData() {
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData config = new TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData(conn);
        MailServer.Text = config["email_ip"];
        MailAccount.Text = config["email_account"];
        SenderName.Text = config["email_sendername"];
        SenderEmail.Text = config["email_senderaccount"];
        // 將Email字集設定為在選單中被選擇的項目
        string emailCharset = config["email_charset"];
        // Matching is by the stored value, not the display text. For example, a stored "utf-8"
        // finds the "Unicode (UTF-8)" row, and that row becomes the selection.
        Telerik.WebControls.RadComboBoxItem reComboBoxItem = EncodingList.FindItemByValue(emailCharset);
        // 如果在EncodingList中找不到設定的字集，則手動增加一個
        if ((reComboBoxItem != null)) {
            reComboBoxItem.Selected = true;
        } else {
            // The unknown charset name serves as both text and value. For example, a stored
            // "us-ascii" appears and is selected as "us-ascii" at the end of the list, so saving
            // again keeps it unchanged.
            Telerik.WebControls.RadComboBoxItem newItem = new Telerik.WebControls.RadComboBoxItem(emailCharset, emailCharset);
            newItem.Selected = true;
            EncodingList.Items.Add(newItem);
        }
        Subject.Text = config["email_subject"];
    }
    
    /// <summary>
    /// Writes each field into the global configuration and then logs the change. Every field except
    /// the charset and the password is overwritten, even when it is empty.
    /// </summary>
    protected void Apply_Click(object sender, System.EventArgs e) {
        // A new connection and configuration object are created for each click. Nothing from
        // Page_Load is reused, because that code does not run on postbacks.
        System.Data.SqlClient.SqlConnection conn = new System.Data.SqlClient.SqlConnection(GlobalConfig.ConnString);
        TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData config = new TORVINIA.WELTENO.DataStore.Sosp.GlobalConfigData(conn);
        config["email_ip"] = MailServer.Text;
        config["email_account"] = MailAccount.Text;
        // The password box is never filled, so saving with it left blank keeps the stored password.
        if ((MailPassword.Text.Length != 0)) {
            // Only the encrypted form of the typed password reaches the configuration store.
            string crypto = TORVINIA.WELTENO.Crypt.CryptPassword.Encrypt(MailPassword.Text);
            config["email_passwd"] = crypto;
        }
        config["email_sendername"] = SenderName.Text;
        config["email_senderaccount"] = SenderEmail.Text;
        // SelectedValue holds the Value column of the chosen row, or of an item added by
        // LoadConfigData. An empty value leaves the stored charset as it was.
        string selectedEncoding = EncodingList.SelectedValue;
        if ((selectedEncoding.Length != 0)) {
            config["email_charset"] = selectedEncoding;
        }
        config["email_subject"] = Subject.Text;
        // 記錄操作記錄	
        TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.OptionChanged, 0, WebUser.CurrentUser.Account);
    }
}
