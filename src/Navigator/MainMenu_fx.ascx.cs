public class Navigator_MainMenu_fx : System.Web.UI.UserControl {
    protected Telerik.WebControls.RadMenu MainMenu;
    protected string _curCulture;
    protected System.Web.Profile.DefaultProfile Profile {
        get {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    protected ASP.global_asax ApplicationInstance {
        get {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    protected void Page_PreInit(object sender, System.EventArgs e) {
        // Applies the theme named by the "Theme" cookie; if that cookie is missing, the indexer
        // returns null and reading Value throws.
        this.Page.Theme = Request.Cookies["Theme"].Value;
    }
    protected void Page_Load(object sender, System.EventArgs e) {
        // Keeps only the two-letter language code of the current culture, such as "en" for en-US.
        _curCulture = System.Globalization.CultureInfo.CurrentCulture.TwoLetterISOLanguageName;
        if (!IsPostBack) {
            // Loads the menu from the file named by the local resource "MainMenuXmlFile", on the
            // first request only.
            MainMenu.LoadContentFile((string)this.GetLocalResourceObject("MainMenuXmlFile"));
        }
    }
}
