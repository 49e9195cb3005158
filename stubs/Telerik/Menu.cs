// Stand-in for Telerik RadControls (not served): RadMenu, RadMenuItem, RadMenuItemCollection and
// RadMenuEventArgs. The menu renders nested ul/li links (flyouts by CSS hover), keeps its items in
// ViewState and raises ItemClick through an ordinary postback. With IsContext="true" it is a
// hidden context menu shown by page script with ClientID.Show(event). LoadContentFile reads
// <Menu><Item Text=".." Value=".." NavigateUrl=".." Target=".." ImageUrl=".."><Item .../></Item></Menu>.
using System;
using System.Collections;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Telerik.WebControls
{
    public enum MenuFlow
    {
        Horizontal,
        Vertical
    }

    public class RadMenuEventArgs : EventArgs
    {
        public RadMenuEventArgs(RadMenuItem item)
        {
            Item = item;
        }

        public RadMenuItem Item { get; private set; }
    }

    public delegate void RadMenuEventHandler(object sender, RadMenuEventArgs e);

    public class RadMenuItemCollection : CollectionBase
    {
        public RadMenuItem this[int index] { get { return (RadMenuItem)List[index]; } }

        public void Add(RadMenuItem item)
        {
            List.Add(item);
        }

        public void Insert(int index, RadMenuItem item)
        {
            List.Insert(index, item);
        }

        public void Remove(RadMenuItem item)
        {
            List.Remove(item);
        }

        internal RadMenuItem FindByValue(string value)
        {
            foreach (RadMenuItem item in List)
            {
                if (item.Value == value)
                {
                    return item;
                }
                RadMenuItem found = item.Items.FindByValue(value);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        internal void Collect(ArrayList list)
        {
            foreach (RadMenuItem item in List)
            {
                list.Add(item);
                item.Items.Collect(list);
            }
        }
    }

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadMenuItem : WebControl
    {
        private readonly RadMenuItemCollection _items = new RadMenuItemCollection();

        public RadMenuItem()
        {
            Text = "";
            Value = "";
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ImageUrl { get; set; }
        public string NavigateUrl { get; set; }
        public string Target { get; set; }
        public bool IsSeparator { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadMenuItemCollection Items { get { return _items; } }

        internal object Save()
        {
            object[] kids = new object[Items.Count];
            for (int i = 0; i < kids.Length; i++)
            {
                kids[i] = Items[i].Save();
            }
            return new object[] { Text, Value, ImageUrl, NavigateUrl, Target, IsSeparator, Enabled, ToolTip, kids };
        }

        internal static RadMenuItem FromState(object state)
        {
            object[] s = (object[])state;
            RadMenuItem item = new RadMenuItem();
            item.Text = (string)s[0];
            item.Value = (string)s[1];
            item.ImageUrl = (string)s[2];
            item.NavigateUrl = (string)s[3];
            item.Target = (string)s[4];
            item.IsSeparator = (bool)s[5];
            item.Enabled = (bool)s[6];
            item.ToolTip = (string)s[7];
            foreach (object kid in (object[])s[8])
            {
                item.Items.Add(FromState(kid));
            }
            return item;
        }
    }

    /// <summary>
    /// Menu. OnClientItemClicked="fn": fn(item) with item.Text, item.Value, item.Menu (menu
    /// ClientID), item.Element runs first; returning false stops the default (follow NavigateUrl, or
    /// post back ItemClick when the item has no NavigateUrl and an ItemClick handler is wired).
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadMenu : WebControl, IPostBackEventHandler
    {
        private readonly RadMenuItemCollection _items = new RadMenuItemCollection();
        public RadMenu() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadMenuItemCollection Items { get { return _items; } }
        public bool IsContext { get { return (bool)(ViewState["IsContext"] ?? false); } set { ViewState["IsContext"] = value; } }
        public MenuFlow Flow { get { return (MenuFlow)(ViewState["Flow"] ?? MenuFlow.Horizontal); } set { ViewState["Flow"] = value; } }
        public string OnClientItemClicked { get { return (string)ViewState["OnClientItemClicked"] ?? ""; } set { ViewState["OnClientItemClicked"] = value; } }
        public event RadMenuEventHandler ItemClick;

        public RadMenuItem FindItemByValue(string value)
        {
            return Items.FindByValue(value);
        }

        public void LoadContentFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(RadScript.MapPath(this, path));
            Items.Clear();
            LoadXml(doc.DocumentElement, Items);
        }

        private static void LoadXml(XmlElement parent, RadMenuItemCollection items)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                XmlElement e = child as XmlElement;
                if (e == null)
                {
                    continue;
                }
                if (e.Name != "Item")
                {
                    LoadXml(e, items);
                    continue;
                }
                RadMenuItem item = new RadMenuItem();
                item.Text = RadScript.XmlAttr(e, "Text") ?? "";
                item.Value = RadScript.XmlAttr(e, "Value") ?? "";
                item.NavigateUrl = RadScript.XmlAttr(e, "NavigateUrl");
                item.Target = RadScript.XmlAttr(e, "Target");
                item.ImageUrl = RadScript.XmlAttr(e, "ImageUrl");
                item.ToolTip = RadScript.XmlAttr(e, "ToolTip") ?? "";
                item.IsSeparator = string.Equals(RadScript.XmlAttr(e, "IsSeparator"), "true", StringComparison.OrdinalIgnoreCase);
                item.Enabled = !string.Equals(RadScript.XmlAttr(e, "Enabled"), "false", StringComparison.OrdinalIgnoreCase);
                items.Add(item);
                LoadXml(e, item.Items);
            }
        }

        protected override object SaveViewState()
        {
            object[] items = new object[Items.Count];
            for (int i = 0; i < items.Length; i++)
            {
                items[i] = Items[i].Save();
            }
            return new object[] { base.SaveViewState(), items };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] s = (object[])savedState;
            base.LoadViewState(s[0]);
            Items.Clear();
            foreach (object item in (object[])s[1])
            {
                Items.Add(RadMenuItem.FromState(item));
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            ArrayList all = new ArrayList();
            Items.Collect(all);
            int index;
            RadMenuEventHandler handler = ItemClick;
            if (handler != null && int.TryParse(eventArgument, out index) && index >= 0 && index < all.Count)
            {
                handler(this, new RadMenuEventArgs((RadMenuItem)all[index]));
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RadScript.Register(this);
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            string css = IsContext ? "rm rmV rmCtx" : (Flow == MenuFlow.Horizontal ? "rm rmH" : "rm rmV");
            writer.AddAttribute(HtmlTextWriterAttribute.Class, (css + " " + CssClass).Trim());
            writer.AddAttribute("data-uid", UniqueID);
            writer.AddAttribute("data-pb", ItemClick != null ? "1" : "0");
            writer.AddAttribute("data-click", OnClientItemClicked);
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            int counter = 0;
            RenderItems(writer, Items, ref counter);
            if (IsContext)
            {
                writer.Write("<script type=\"text/javascript\">window['{0}'] = {{ Show: function (e) {{ RadStub.show('{0}', e); }}, Hide: function () {{ RadStub.hide(); }} }};</script>",
                    ClientID);
            }
        }

        private void RenderItems(HtmlTextWriter writer, RadMenuItemCollection items, ref int counter)
        {
            writer.Write("<ul>");
            foreach (RadMenuItem item in items)
            {
                int index = counter++;
                if (!item.Visible)
                {
                    continue;
                }
                string css = item.IsSeparator ? "rmSep" : (item.Enabled ? "" : "rmDis");
                writer.Write("<li data-i=\"{0}\" data-v=\"{1}\"{2}>", index, RadScript.Attr(item.Value), css.Length > 0 ? " class=\"" + css + "\"" : "");
                if (item.IsSeparator)
                {
                    writer.Write("<hr />");
                }
                else
                {
                    writer.Write("<a href=\"{0}\"{1}{2} onclick=\"return RadStub.mi(this)\">",
                        string.IsNullOrEmpty(item.NavigateUrl) ? "#" : RadScript.Attr(RadScript.Url(this, item.NavigateUrl)),
                        string.IsNullOrEmpty(item.Target) ? "" : " target=\"" + RadScript.Attr(item.Target) + "\"",
                        string.IsNullOrEmpty(item.ToolTip) ? "" : " title=\"" + RadScript.Attr(item.ToolTip) + "\"");
                    if (!string.IsNullOrEmpty(item.ImageUrl))
                    {
                        writer.Write("<img src=\"{0}\" alt=\"\" /> ", RadScript.Attr(RadScript.Url(this, item.ImageUrl)));
                    }
                    writer.Write(HttpUtility.HtmlEncode(item.Text));
                    writer.Write("</a>");
                }
                if (item.Items.Count > 0)
                {
                    RenderItems(writer, item.Items, ref counter);
                }
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
