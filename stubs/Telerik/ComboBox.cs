// Stand-in for Telerik RadControls (not served): RadComboBox, RadComboBoxItem,
// RadComboBoxItemCollection and RadComboBoxSelectedIndexChangedEventArgs. The combo renders a
// <select> (or, with AllowCustomText, a text box with a datalist), keeps its items in ViewState,
// reads the posted choice and raises SelectedIndexChanged (AutoPostBack posts on change).
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    /// <summary>
    /// Items carry their own Selected flag, and adding one through the collection sets its Owner,
    /// so selecting it clears its siblings; typed text is kept apart in _text and wins over the
    /// selected item's text. ViewState keeps each item's text, value and flag plus _text. On
    /// postback LoadPostData reads the posted option index, or with AllowCustomText the typed text
    /// and any item bearing it, and reports a change when the selected item differs from before;
    /// RaisePostDataChangedEvent then hands old and new text and value to SelectedIndexChanged.
    /// Binding DataSource, or DataSourceID at Init when no items exist, replaces the items through
    /// RadData.
    /// </summary>
    public class RadComboBoxSelectedIndexChangedEventArgs : EventArgs
    {
        public RadComboBoxSelectedIndexChangedEventArgs(string text, string value, string oldText, string oldValue)
        {
            Text = text;
            Value = value;
            OldText = oldText;
            OldValue = oldValue;
        }

        public string Text { get; private set; }
        public string Value { get; private set; }
        public string OldText { get; private set; }
        public string OldValue { get; private set; }
    }

    public delegate void RadComboBoxSelectedIndexChangedEventHandler(object o, RadComboBoxSelectedIndexChangedEventArgs e);

    public class RadComboBoxItem
    {
        private bool _selected;
        public RadComboBoxItem() : this("", "") { }
        public RadComboBoxItem(string text) : this(text, "") { }

        public RadComboBoxItem(string text, string value)
        {
            Text = text;
            Value = value;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        internal RadComboBoxItemCollection Owner { get; set; }

        /// <summary>Selecting an item deselects the others of its combo.</summary>
        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value && Owner != null)
                {
                    Owner.ClearSelection();
                }
                _selected = value;
            }
        }
    }

    public class RadComboBoxItemCollection : CollectionBase
    {
        public RadComboBoxItem this[int index] { get { return (RadComboBoxItem)List[index]; } }

        public void Add(RadComboBoxItem item)
        {
            List.Add(item);
        }

        public void Insert(int index, RadComboBoxItem item)
        {
            List.Insert(index, item);
        }

        public void Remove(RadComboBoxItem item)
        {
            List.Remove(item);
        }

        internal void ClearSelection()
        {
            foreach (RadComboBoxItem item in List)
            {
                item.Selected = false;
            }
        }

        protected override void OnInsert(int index, object value)
        {
            RadComboBoxItem item = (RadComboBoxItem)value;
            if (item.Selected)
            {
                ClearSelection();
            }
            item.Owner = this;
        }
    }

    /// <summary>
    /// Combo box. OnClientSelectedIndexChanged="fn": fn(item) with item.Text, item.Value,
    /// item.Index on change. Items from markup: &lt;Items&gt;&lt;x:RadComboBoxItem Text=".." Value=".." /&gt;&lt;/Items&gt;.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadComboBox : WebControl, IPostBackDataHandler
    {
        private readonly RadComboBoxItemCollection _items = new RadComboBoxItemCollection();
        private string _text;
        private object _dataSource;
        private RadComboBoxItem _oldItem;

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadComboBoxItemCollection Items { get { return _items; } }
        public bool AutoPostBack { get { return (bool)(ViewState["AutoPostBack"] ?? false); } set { ViewState["AutoPostBack"] = value; } }
        public bool AllowCustomText { get { return (bool)(ViewState["AllowCustomText"] ?? false); } set { ViewState["AllowCustomText"] = value; } }
        public string OnClientSelectedIndexChanged { get { return (string)ViewState["OnClientSelectedIndexChanged"] ?? ""; } set { ViewState["OnClientSelectedIndexChanged"] = value; } }
        public object DataSource { get { return _dataSource; } set { _dataSource = value; } }
        public string DataMember { get; set; }
        public string DataTextField { get; set; }
        public string DataValueField { get; set; }
        /// <summary>A data source control of the page (e.g. an XmlDataSource) whose rows become the items.</summary>
        public string DataSourceID { get; set; }
        public event RadComboBoxSelectedIndexChangedEventHandler SelectedIndexChanged;

        public int SelectedIndex
        {
            get
            {
                for (int i = 0; i < Items.Count; i++)
                {
                    if (Items[i].Selected)
                    {
                        return i;
                    }
                }
                return Items.Count > 0 && !AllowCustomText ? 0 : -1;
            }
            set
            {
                Items.ClearSelection();
                if (value >= 0 && value < Items.Count)
                {
                    Items[value].Selected = true;
                }
                _text = null;
            }
        }

        public RadComboBoxItem SelectedItem
        {
            get
            {
                int index = SelectedIndex;
                return index >= 0 ? Items[index] : null;
            }
        }

        /// <summary>Selects the first item with this value (no change when there is none).</summary>
        public string SelectedValue
        {
            get
            {
                RadComboBoxItem item = SelectedItem;
                return item != null ? item.Value : "";
            }
            set
            {
                RadComboBoxItem item = FindItemByValue(value);
                if (item != null)
                {
                    item.Selected = true;
                    _text = null;
                }
            }
        }

        /// <summary>The selected item's text, or the typed text when AllowCustomText is on.</summary>
        public string Text
        {
            get
            {
                if (_text != null)
                {
                    return _text;
                }
                RadComboBoxItem item = SelectedItem;
                return item != null ? item.Text : "";
            }
            set { _text = value; }
        }

        public RadComboBoxItem FindItemByValue(string value)
        {
            foreach (RadComboBoxItem item in Items)
            {
                if (item.Value == value)
                {
                    return item;
                }
            }
            return null;
        }

        public RadComboBoxItem FindItemByText(string text)
        {
            int index = FindItemIndexByText(text);
            return index >= 0 ? Items[index] : null;
        }

        public int FindItemIndexByText(string text)
        {
            for (int i = 0; i < Items.Count; i++)
            {
                if (Items[i].Text == text)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>Items from DataSourceID are there before the page's Load reads or selects them.</summary>
        protected override void OnInit(EventArgs e)
        {
            base.OnInit(e);
            if (string.IsNullOrEmpty(DataSourceID) || Items.Count > 0)
            {
                return;
            }
            IDataSource source = (IDataSource)NamingContainer.FindControl(DataSourceID);
            source.GetView("").Select(DataSourceSelectArguments.Empty, delegate(IEnumerable rows)
            {
                _dataSource = rows;
                OnDataBinding(EventArgs.Empty);
                _dataSource = null;
            });
        }

        protected override void OnDataBinding(EventArgs e)
        {
            base.OnDataBinding(e);
            if (_dataSource == null)
            {
                return;
            }
            Items.Clear();
            foreach (object row in RadData.Rows(_dataSource, DataMember))
            {
                string text = RadData.Field(row, DataTextField);
                string value = string.IsNullOrEmpty(DataValueField) ? text : RadData.Field(row, DataValueField);
                Items.Add(new RadComboBoxItem(text, value));
            }
        }

        protected override object SaveViewState()
        {
            object[] items = new object[Items.Count];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = new object[] { Items[i].Text, Items[i].Value, Items[i].Selected };
            }
            return new object[] { base.SaveViewState(), items, _text };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] s = (object[])savedState;
            base.LoadViewState(s[0]);
            Items.Clear();
            foreach (object[] state in (object[])s[1])
            {
                RadComboBoxItem item = new RadComboBoxItem((string)state[0], (string)state[1]);
                item.Selected = (bool)state[2];
                Items.Add(item);
            }
            _text = (string)s[2];
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string posted = postCollection[postDataKey];
            if (posted == null)
            {
                return false;
            }
            _oldItem = SelectedItem;
            if (AllowCustomText)
            {
                int index = FindItemIndexByText(posted);
                Items.ClearSelection();
                if (index >= 0)
                {
                    Items[index].Selected = true;
                }
                _text = posted;
            }
            else
            {
                int index;
                if (int.TryParse(posted, out index) && index >= 0 && index < Items.Count)
                {
                    SelectedIndex = index;
                }
            }
            return SelectedItem != _oldItem;
        }

        public void RaisePostDataChangedEvent()
        {
            RadComboBoxSelectedIndexChangedEventHandler handler = SelectedIndexChanged;
            if (handler != null)
            {
                handler(this, new RadComboBoxSelectedIndexChangedEventArgs(Text, SelectedValue,
                    _oldItem != null ? _oldItem.Text : "", _oldItem != null ? _oldItem.Value : ""));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RadScript.Register(this);
        }

        /// <summary>
        /// The posted option values here are item indexes from a native select; Telerik's
        /// RadComboBox instead renders its own input and dropdown list markup driven by its client
        /// script.
        /// </summary>
        protected override void Render(HtmlTextWriter writer)
        {
            string onchange = string.Format("RadStub.combo(this, '{0}', {1})", RadScript.Js(OnClientSelectedIndexChanged), AutoPostBack ? "true" : "false");
            AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Onchange, onchange);
            if (!IsEnabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
            if (AllowCustomText)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Type, "text");
                writer.AddAttribute(HtmlTextWriterAttribute.Value, Text);
                writer.AddAttribute("list", ClientID + "_list");
                writer.RenderBeginTag(HtmlTextWriterTag.Input);
                writer.RenderEndTag();
                writer.Write("<datalist id=\"{0}_list\">", ClientID);
                foreach (RadComboBoxItem item in Items)
                {
                    writer.Write("<option value=\"{0}\"></option>", RadScript.Attr(item.Text));
                }
                writer.Write("</datalist>");
                return;
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Select);
            int selected = SelectedIndex;
            for (int i = 0; i < Items.Count; i++)
            {
                writer.Write("<option value=\"{0}\" data-v=\"{1}\"{2}>{3}</option>", i, RadScript.Attr(Items[i].Value),
                    i == selected ? " selected=\"selected\"" : "", HttpUtility.HtmlEncode(Items[i].Text));
            }
            writer.RenderEndTag();
        }
    }

    /// <summary>Reads rows and fields from the data sources the code binds (DataSet, DataTable, DataView, lists).</summary>
    internal static class RadData
    {
        internal static IEnumerable Rows(object source, string member)
        {
            DataSet ds = source as DataSet;
            if (ds != null)
            {
                if (ds.Tables.Count == 0)
                {
                    return new object[0];
                }
                return (string.IsNullOrEmpty(member) ? ds.Tables[0] : ds.Tables[member]).DefaultView;
            }
            DataTable dt = source as DataTable;
            if (dt != null)
            {
                return dt.DefaultView;
            }
            System.ComponentModel.IListSource listSource = source as System.ComponentModel.IListSource;
            if (listSource != null)
            {
                return listSource.GetList();
            }
            return (source as IEnumerable) ?? new object[0];
        }

        internal static object Value(object row, string field)
        {
            if (string.IsNullOrEmpty(field))
            {
                return row;
            }
            object value = DataBinder.GetPropertyValue(row, field);
            return value is DBNull ? null : value;
        }

        internal static string Field(object row, string field)
        {
            object value = Value(row, field);
            return value == null ? "" : value.ToString();
        }
    }
}
