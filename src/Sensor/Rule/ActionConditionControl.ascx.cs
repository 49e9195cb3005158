/*
 * Edits the settings of a rule condition: which of three radio options is chosen, an interval
 * picked from a combo box, and three integer counts typed into text boxes. A host page reads or
 * fills these through the public properties, which convert between integers and the controls'
 * text. The radio choice is packed into one bit flag. On the first request, Page_Load keeps only
 * one of two compare validators active, chosen by the current culture.
 */
using System;




using System.Web;

using System.Web.Configuration;

using System.Web.Security;

using System.Web.UI;

using System.Web.UI.HtmlControls;

using System.Web.UI.WebControls;

using System.Web.UI.WebControls.WebParts;

using System.Globalization;



public class Sensor_Rule_ActionConditionControl : System.Web.UI.UserControl

{
    protected Localize Localize1;
    protected Image Image2;
    protected Localize Localize2;
    protected RadioButton Radio1;
    protected RadioButton Radio2;
    protected TextBox RecentResultTextBox;
    protected Localize Localize4;
    protected TextBox RecentFailTextBox;
    protected Localize Localize5;
    protected CompareValidator CompareValidator1;
    protected CompareValidator CompareValidator2;
    protected RangeValidator RangeValidator2;
    protected RangeValidator RangeValidator3;
    protected RadioButton Radio3;
    protected TextBox FailSeqTextBox;
    protected Localize Localize6;
    protected RangeValidator RangeValidator1;
    protected Localize Localize3;
    protected Telerik.WebControls.RadComboBox IntervalComboBox;

    protected System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)Context.Profile;
        }
    }



    protected ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)Context.ApplicationInstance;
        }
    }

    protected void Page_PreInit(object sender, EventArgs e)
    {

        // The theme comes from the "Theme" request cookie; if that cookie is absent, the indexer
        // returns null and reading Value throws.
        this.Page.Theme = Request.Cookies["Theme"].Value;

    }



    protected void Page_Load(object sender, EventArgs e)
    {
        if (!this.IsPostBack)
        {
            // Korean cultures keep CompareValidator1 and disable CompareValidator2; every other
            // culture does the reverse.
            if (CultureInfo.CurrentCulture.TwoLetterISOLanguageName == "ko")
            {
                this.CompareValidator2.Enabled = false;
            }
            else
            {
                this.CompareValidator1.Enabled = false;
            }
        }
    }

    public int Flag
    {
        get
        {
            // Each checked radio adds its own bit: Radio1 is 1, Radio2 is 2 and Radio3 is 4. For
            // example, with only Radio2 checked the result is 2.
            int _flag = 0;
            _flag += this.Radio1.Checked ? 0x01 : 0x00;
            _flag += this.Radio2.Checked ? 0x02 : 0x00;
            _flag += this.Radio3.Checked ? 0x04 : 0x00;
            return _flag;
        }
        set
        {
            // Each radio is checked only if its bit is set in value. A value of 6 checks Radio2
            // and Radio3 and unchecks Radio1.
            this.Radio1.Checked = (value & 0x01) > 0 ? true : false;
            this.Radio2.Checked = (value & 0x02) > 0 ? true : false;
            this.Radio3.Checked = (value & 0x04) > 0 ? true : false;
        }
    }

    public int Interval
    {
        get
        {
            // int.Parse throws if the selected value is empty or not an integer.
            return int.Parse(this.IntervalComboBox.SelectedValue);
        }
        set
        {
            this.IntervalComboBox.SelectedValue = value.ToString();
        }
    }

    public int RecentResult
    {
        get
        {
            // Reading this throws FormatException when the box is empty or not numeric.
            return int.Parse(this.RecentResultTextBox.Text);
        }
        set
        {
            this.RecentResultTextBox.Text = value.ToString();
        }
    }

    public int RecentFail
    {
        get
        {
            return int.Parse(this.RecentFailTextBox.Text);
        }
        set
        {
            this.RecentFailTextBox.Text = value.ToString();
        }
    }

    public int FailSeq
    {
        get
        {
            return int.Parse(this.FailSeqTextBox.Text);
        }
        set
        {
            this.FailSeqTextBox.Text = value.ToString();
        }
    }
}
