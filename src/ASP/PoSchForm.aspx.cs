/*
 * Edits one scheduled checkup window, which is either weekly (type "1", keyed by day of week) or
 * monthly (type "2", keyed by day 1 to 31), each with a begin and an end time. On the first
 * request the page fills the two day lists, then either sets defaults for a new entry or loads the
 * stored row named by the "id" parameter. Changing the type refills both day lists. Apply turns
 * the controls into start and end DateTime values through GetCheckupInfo, inserts or updates the
 * row, then records an OptionChanged notification for the current user's account.
 */
namespace ASP {
    using System;
    using System.Web;
    using System.Web.UI.WebControls;
    using System.Data;
    using System.Data.SqlClient;
    
    
    public class Admin_Option_PoSchForm : System.Web.UI.Page, System.Web.SessionState.IRequiresSessionState {
        
        protected Admin_WsUser_RoleManager RoleManager1;
        
        protected Telerik.WebControls.Tab Tab1;
        
        protected Telerik.WebControls.RadTabStrip RadTabStrip1;
        
        protected System.Web.UI.WebControls.Localize Localize3;
        
        protected Telerik.WebControls.RadComboBox TypeComboBox;
        
        protected System.Web.UI.WebControls.Localize Localize4;
        
        protected Telerik.WebControls.RadComboBox BeginComboBox;
        
        protected Telerik.WebControls.RadTimePicker BeginTimePicker;
        
        protected System.Web.UI.WebControls.Localize Localize1;
        
        protected Telerik.WebControls.RadComboBox EndComboBox;
        
        protected Telerik.WebControls.RadTimePicker EndTimePicker;
        
        protected Telerik.WebControls.PageView PageView1;
        
        protected Telerik.WebControls.RadMultiPage RadMultiPage1;
        
        protected System.Web.UI.WebControls.Button ApplyButton;
        
        protected System.Web.UI.WebControls.Button CancelButton;
        
        protected Telerik.WebControls.RadAjaxManager RadAjaxManager1;
        
        protected System.Web.UI.WebControls.XmlDataSource XmlDataSource1;
        
        protected System.Web.UI.HtmlControls.HtmlForm form1;
        
        /// <summary>
        /// Id of the row being edited, read from the "id" parameter on every load, postbacks
        /// included, so that UpdateCheckup can still use it.
        /// </summary>
        private int _checkupId;
        
        /// <summary>
        /// True only when the "new" parameter is exactly "true"; it picks both the initial fill and
        /// whether Apply inserts or updates.
        /// </summary>
        private bool _new;

        public Admin_Option_PoSchForm() {
        }

        protected System.Web.Profile.DefaultProfile Profile {
            get {
                return ((System.Web.Profile.DefaultProfile)(this.Context.Profile));
            }
        }

        protected ASP.global_asax ApplicationInstance {
            get {
                return ((ASP.global_asax)(this.Context.ApplicationInstance));
            }
        }

        protected void Page_PreInit(object sender, System.EventArgs e) {
            // Without a "Theme" cookie the configured theme stays.
            System.Web.HttpCookie themeCookie = Request.Cookies["Theme"];
            if (themeCookie != null)
                this.Page.Theme = themeCookie.Value;
        }
        
        protected void Page_Load(object sender, System.EventArgs e) {
            _checkupId = WebParam.GetIntParamValue("id");
            _new = WebParam.GetStrParamValue("new") == "true";

            // The controls are filled only on the first request, because LoadWeekday and
            // LoadMonthDay clear the lists. Doing this on a postback would wipe the user's choices
            // before ApplyButton_Click reads them.
            if (!IsPostBack)
            {
                if (_new) InitNewCheckup();
                else LoadCheckup();
            }           
        }
        
        protected void ApplyButton_Click(object sender, System.EventArgs e) {
            if (_new) CreateCheckup();
            else UpdateCheckup();
        }

        protected void TypeComboBox_SelectedIndexChanged(object o, Telerik.WebControls.RadComboBoxSelectedIndexChangedEventArgs e) {
            // Only "1" means weekday; any other value loads month days. Either way the lists are
            // cleared, so the earlier day selections are lost.
            if (TypeComboBox.SelectedValue == "1") LoadWeekday();
            else LoadMonthDay();
        }

        private void InitNewCheckup()
        {
            LoadWeekday();
            // A time-only string parses to today at 06:00. GetCheckupInfo later takes only its
            // hour and minute.
            EndTimePicker.SelectedDate = DateTime.Parse("06:00:00");
        }

        private void LoadCheckup()
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);
            DataSet checkup = TORVINIA.WELTENO.DataStore.Sosp.CheckUpSelectById(conn, _checkupId);

            // If no row or more than one row comes back, the controls are left empty and
            // unselected.
            if (checkup.Tables[0].Rows.Count == 1)
            {
                DataRow checkupRow = checkup.Tables[0].Rows[0];
                DateTime checkupStart = (DateTime)checkupRow["checkup_start"];
                DateTime checkupEnd = (DateTime)checkupRow["checkup_end"];

                // Any type other than 1 is shown as a month day.
                if ((int)checkupRow["checkup_type"] == 1) // weekday
                {
                    // The lists have to be filled before SelectedValue is set, since the value
                    // must match an item. The numbers from DayOfWeek (Sunday 0 to Saturday 6)
                    // match the item values that LoadWeekday builds.
                    LoadWeekday();
                    BeginComboBox.SelectedValue = ((int)checkupStart.DayOfWeek).ToString();
                    EndComboBox.SelectedValue = ((int)checkupEnd.DayOfWeek).ToString();
                    TypeComboBox.SelectedValue = "1";
                }
                else // monthday
                {
                    LoadMonthDay();
                    BeginComboBox.SelectedValue = checkupStart.Day.ToString();
                    EndComboBox.SelectedValue = checkupEnd.Day.ToString();
                    TypeComboBox.SelectedValue = "2"; 
                } 

                // The pickers get the full stored DateTime, but GetCheckupInfo reads back only the
                // hour and minute.
                BeginTimePicker.SelectedDate = checkupStart;
                EndTimePicker.SelectedDate = checkupEnd;
            }
        }

        private void LoadWeekday()
        {
            BeginComboBox.Items.Clear();
            EndComboBox.Items.Clear();

            // DayOfWeek yields 0 to 6, Sunday first. Names follow the current culture while the
            // values stay plain numbers, so a stored row maps to the same item in any language.
            foreach (int weekday in Enum.GetValues(typeof(DayOfWeek)))
            {
                DayOfWeek dayOfWeek = (DayOfWeek)Enum.ToObject(typeof(DayOfWeek), weekday);
                string dayName = System.Globalization.CultureInfo.CurrentCulture.DateTimeFormat.GetDayName(dayOfWeek);
                string dayValue = ((int)dayOfWeek).ToString();    

                BeginComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem(dayName, dayValue));
                EndComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem(dayName, dayValue)); 
            }
        }

        private void LoadMonthDay()
        {
            BeginComboBox.Items.Clear();
            EndComboBox.Items.Clear();

            for (int i = 1; i <= 31; i++)
            {
                // The "DayFormat" local resource supplies the display text with i filled into its
                // {0}. The value stays the bare number.
                string dayName = string.Format((string)GetLocalResourceObject("DayFormat"), i);
                string dayValue = i.ToString();

                BeginComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem(dayName, dayValue));
                EndComboBox.Items.Add(new Telerik.WebControls.RadComboBoxItem(dayName, dayValue)); 
            }
        }

        private void CreateCheckup()
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                int checkupType;
                DateTime checkupStart, checkupEnd;
                // The controls are parsed before the connection opens, so a bad selection throws
                // without opening it. The finally block closes the connection in either case.
                GetCheckupInfo(out checkupType, out checkupStart, out checkupEnd);

                conn.Open();
                TORVINIA.WELTENO.DataStore.Sosp.CheckUpInsert(conn, checkupType, checkupStart, checkupEnd);
            }
            finally
            {
                conn.Close();
            }

            // This is reached only if the insert returned without throwing.
            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.OptionChanged, 0, WebUser.CurrentUser.Account);
        }

        private void UpdateCheckup()
        {
            SqlConnection conn = new SqlConnection(GlobalConfig.ConnString);

            try
            {
                int checkupType;
                DateTime checkupStart, checkupEnd;
                GetCheckupInfo(out checkupType, out checkupStart, out checkupEnd);

                conn.Open();
                // The row to update comes from the "id" parameter read again in Page_Load on this
                // postback.
                TORVINIA.WELTENO.DataStore.Sosp.CheckUpUpdate(conn, _checkupId, checkupType, checkupStart, checkupEnd);
            }
            finally
            {
                conn.Close();
            }

            TORVINIA.WELTENO.DataStore.Sosp.StaNotifyInsert(conn, TORVINIA.WELTENO.DataStore.Sosp.NotifyCode.OptionChanged, 0, WebUser.CurrentUser.Account);
        }

        private void GetCheckupInfo(out int checkupType, out DateTime checkupStart, out DateTime checkupEnd)
        {
            // Both dates start at today's midnight. Only the parts that LoadCheckup reads back
            // matter: the day of week or day of month, plus the hour and minute.
            checkupType = Int32.Parse(TypeComboBox.SelectedValue);
            checkupStart = DateTime.Today;
            checkupEnd = DateTime.Today;
            int keyValue, delta;

            if (checkupType == 1) // weekday
            {
                keyValue = Int32.Parse(BeginComboBox.SelectedValue);
                // The date moves to the chosen weekday within the current Sunday-start week. For
                // example, if today is Wednesday (3) and Monday (1) is chosen, delta is -2, giving
                // two days earlier. If Saturday (6) is chosen, delta is +3. The result may lie in
                // the past.
                delta = keyValue - (int)checkupStart.DayOfWeek;
                checkupStart = checkupStart.AddDays(delta);

                keyValue = Int32.Parse(EndComboBox.SelectedValue);
                delta = keyValue - (int)checkupEnd.DayOfWeek;
                checkupEnd = checkupEnd.AddDays(delta);
            }
            else // monthday
            {
                // Only the Day part carries meaning, so the date is taken in January of this year,
                // which has every day from 1 to 31: choosing 31 reads back as 31 in any month.
                keyValue = Int32.Parse(BeginComboBox.SelectedValue);
                checkupStart = new DateTime(checkupStart.Year, 1, keyValue);

                keyValue = Int32.Parse(EndComboBox.SelectedValue);
                checkupEnd = new DateTime(checkupEnd.Year, 1, keyValue);
            }

            int hour, minute;
            // The date is still at midnight here, so adding whole hours and minutes gives exactly
            // the picked time of day.
            hour = BeginTimePicker.SelectedDate.Hour;
            minute = BeginTimePicker.SelectedDate.Minute;
            checkupStart = checkupStart.AddHours(hour);
            checkupStart = checkupStart.AddMinutes(minute);
            // The picker's seconds are never added, so the stored time holds only hours and
            // minutes. For example, a pick of 06:30:45 is stored as 06:30:00.
            checkupStart = checkupStart.AddSeconds(-checkupStart.Second);

            hour = EndTimePicker.SelectedDate.Hour;
            minute = EndTimePicker.SelectedDate.Minute;
            // The end time is built the same way as the start time, from its own picker, and no
            // check is made that it falls after the start.
            checkupEnd = checkupEnd.AddHours(hour);
            checkupEnd = checkupEnd.AddMinutes(minute);
            checkupEnd = checkupEnd.AddSeconds(-checkupEnd.Second);
        }
    }
}
