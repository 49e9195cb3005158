/*
 * A color picker that fills a combo box with named colors, each keyed by a "#RRGGBB" value, and
 * keeps the chosen value in a text box that SelectedColor parses back into a Color. On the first
 * request it selects the preset color, or red if none was set, and adds a custom item when no
 * listed color matches. On postback it reselects the item whose value matches the text box. A
 * client script copies the combo box's selected value into the text box, so the text box carries
 * the choice between requests.
 */
using System;
using System.Drawing;
using ASP;
using Telerik.WebControls;

public class View_Graph_ColorPickerControl : global::System.Web.UI.UserControl
{
	protected global::Telerik.WebControls.RadComboBox ColorComboBox;

	protected global::System.Web.UI.WebControls.TextBox ColorTextBox;

	/// <summary>
	/// Transparent means no color was preset. The setter only writes here, and Page_Load reads it
	/// only on the first request.
	/// </summary>
	protected System.Drawing.Color _selectColor = System.Drawing.Color.Transparent;

	protected global::System.Web.Profile.DefaultProfile Profile
	{
		get
		{
			return (global::System.Web.Profile.DefaultProfile)global::System.Web.HttpContext.Current.Profile;
		}
	}

	protected global::ASP.global_asax ApplicationInstance
	{
		get
		{
			return (global::ASP.global_asax)global::System.Web.HttpContext.Current.ApplicationInstance;
		}
	}

	public global::System.Web.UI.WebControls.Unit Width
	{
		get
		{
			return ColorComboBox.Width;
		}
		set
		{
			ColorComboBox.Width = value;
		}
	}

	public global::System.Web.UI.WebControls.Unit Height
	{
		get
		{
			return ColorComboBox.Height;
		}
		set
		{
			ColorComboBox.Height = value;
		}
	}

	public Color SelectedColor
	{
		get
		{
			string text = ColorTextBox.Text;
			if (text.Length > 0 && text [0] == '#')
			{
				// Parsing "#FF0000" yields 0x00FF0000, the RGB without alpha, so the color is made
				// opaque; FromName handles plain names instead.
				return Color.FromArgb(255, Color.FromArgb(Int32.Parse(text.Substring(1), System.Globalization.NumberStyles.AllowHexSpecifier)));
			}
			else
			{
				return Color.FromName(text);
			}
		}
		set
		{
			_selectColor = value;
		}
	}

	public override string ClientID
	{
		get
		{
			return ColorComboBox.ClientID;
		}
	}

	protected void Page_PreInit(object sender, EventArgs e)
	{
		// A page theme can only be assigned during PreInit, so it is applied here from the "Theme"
		// cookie.
		this.Page.Theme = Request.Cookies ["Theme"].Value;
	}

	private void Page_Load(object sender, System.EventArgs e)
	{
		// Items are rebuilt on every request, before any lookup by value.
		LoadColorComboBox();
		if (IsPostBack == false)
		{
			string stringValue;
			if (_selectColor != Color.Transparent)
			{
				// Opaque red gives ToArgb "FFFF0000". Substring(2) drops the alpha to leave
				// "#FF0000", the same form as the item values.
				stringValue = "#" + String.Format("{0:X8}", _selectColor.ToArgb()).Substring(2);
			}
			else
			{
				stringValue = "#FF0000";
			}
			RadComboBoxItem item = ColorComboBox.FindItemByValue(stringValue);
			if (item != null)
			{
				item.Selected = true;
			}
			else
			{
				item = new RadComboBoxItem(stringValue, stringValue);
				item.Selected = true;
				ColorComboBox.Items.Add(item);
			}
			ColorTextBox.Text = stringValue;
		}
		else
		{
			string colorValue = ColorTextBox.Text;
			RadComboBoxItem item = ColorComboBox.FindItemByValue(colorValue);
			if (item != null)
			{
				item.Selected = true;
			}
		}
		WriteJavaScript();
	}

	private void LoadColorComboBox()
	{
		// Skipping system colors and Transparent leaves only named colors, each listed with its
		// name as text and hex as value.
		for (KnownColor col = global::System.Drawing.KnownColor.ActiveBorder; col <= global::System.Drawing.KnownColor.YellowGreen; col++)
		{
			Color color = Color.FromKnownColor(col);
			if (color.IsSystemColor == false && color != Color.Transparent)
			{
				string stringValue = String.Format("{0:X8}", color.ToArgb()).Substring(2);
				stringValue = "#" + stringValue;
				ColorComboBox.Items.Add(new RadComboBoxItem(color.Name, stringValue));
			}
		}
	}

	private void WriteJavaScript()
	{
		String scriptName = ColorComboBox.ClientID + "_OnClientSelectedIndexChanged";
		String script = String.Format("function {0}(item) {{var colorText = document.getElementById(\"{1}\");colorText.value = item.Value;}}\n", scriptName, ColorTextBox.ClientID);
		// Keying the block name by ClientID lets each picker on a page register its own handler
		// once.
		string clientScriptBlockName = "colorPickerClientScript" + ColorComboBox.ClientID;
		ColorComboBox.OnClientSelectedIndexChanged = scriptName;
		if (!this.Page.ClientScript.IsClientScriptBlockRegistered(GetType(), clientScriptBlockName))
		{
			this.Page.ClientScript.RegisterClientScriptBlock(GetType(), clientScriptBlockName, script, true);
		}
	}
}
