// Stand-in for Telerik RadControls (not served): layout and input controls. RadSplitter, RadPane
// and RadSplitBar render a table (a pane with ContentUrl holds an iframe named after the pane's
// ID); RadTabStrip with Tab children (collection `Tabs`) switches the shown PageView of a
// RadMultiPage by postback; RadDatePicker and RadTimePicker render date/time inputs and keep the
// posted value.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Globalization;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public enum SplitterPaneScrolling
    {
        Both,
        X,
        Y,
        None
    }

    public enum SplitBarCollapseMode
    {
        None,
        Forward,
        Backward,
        Both
    }

    /// <summary>Orientation="Vertical" (default) puts panes side by side, "Horizontal" stacks them.</summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class RadSplitter : WebControl
    {
        public RadSplitter() : base(HtmlTextWriterTag.Table) { }
        public Orientation Orientation { get { return (Orientation)(ViewState["Orientation"] ?? Orientation.Vertical); } set { ViewState["Orientation"] = value; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Cellpadding, "0");
            writer.AddAttribute(HtmlTextWriterAttribute.Cellspacing, "0");
        }

        protected override void Render(HtmlTextWriter writer)
        {
            // A height in percent fills the window only when the page itself has a height.
            if (Height.Type == UnitType.Percentage)
            {
                writer.Write("<style type=\"text/css\">html,body,form{height:100%;margin:0}</style>");
            }
            base.Render(writer);
        }

        /// <summary>
        /// This stub writes a fixed table with no client script, so panes can't be resized in the
        /// browser, unlike Telerik's splitter.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter writer)
        {
            bool stacked = Orientation == Orientation.Horizontal;
            if (!stacked)
            {
                writer.Write("<tr>");
            }
            foreach (Control child in Controls)
            {
                WebControl part = child as WebControl;
                if (!(part is RadPane || part is RadSplitBar) || !part.Visible)
                {
                    continue;
                }
                if (stacked)
                {
                    writer.Write("<tr>");
                }
                // Stacked panes without a height share what the sized ones leave.
                string height = !part.Height.IsEmpty ? part.Height.ToString() : stacked && part is RadPane ? "100%" : "";
                writer.Write("<td style=\"vertical-align:top;{0}{1}\"{2}>",
                    part.Width.IsEmpty ? "" : "width:" + part.Width + ";",
                    height == "" ? "" : "height:" + height + ";",
                    part is RadSplitBar ? " class=\"rspBar\"" : "");
                part.RenderControl(writer);
                writer.Write("</td>");
                if (stacked)
                {
                    writer.Write("</tr>");
                }
            }
            if (!stacked)
            {
                writer.Write("</tr>");
            }
        }
    }

    [ParseChildren(false)]
    [PersistChildren(true)]
    public class RadPane : WebControl
    {
        public RadPane() : base(HtmlTextWriterTag.Div) { }
        public string ContentUrl { get { return (string)ViewState["ContentUrl"] ?? ""; } set { ViewState["ContentUrl"] = value; } }
        public SplitterPaneScrolling Scrolling { get { return (SplitterPaneScrolling)(ViewState["Scrolling"] ?? SplitterPaneScrolling.Both); } set { ViewState["Scrolling"] = value; } }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            // Scrolling has only two cases in this stub: None gives overflow visible, and X, Y and
            // Both all give auto. Telerik's pane instead limits scrolling to the chosen axis.
            writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, Scrolling == SplitterPaneScrolling.None ? "visible" : "auto");
            if (Height.IsEmpty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Height, "100%");
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            if (ContentUrl.Length > 0)
            {
                writer.Write("<iframe name=\"{0}\" id=\"{1}_frame\" src=\"{2}\" style=\"width:100%;height:100%;border:0\" frameborder=\"0\"></iframe>",
                    RadScript.Attr(ID), ClientID, RadScript.Attr(RadScript.Url(this, ContentUrl)));
            }
            else
            {
                base.RenderContents(writer);
            }
        }
    }

    public class RadSplitBar : WebControl
    {
        public RadSplitBar() : base(HtmlTextWriterTag.Div) { }
        /// <summary>
        /// CollapseMode and TargetPaneID are only stored in this stub: the bar renders as an empty
        /// div and never collapses or resizes a pane, unlike Telerik's split bar, which the user
        /// can drag and which collapses its target pane.
        /// </summary>
        public SplitBarCollapseMode CollapseMode { get; set; }
        public string TargetPaneID { get; set; }
    }

    /// <summary>A tab: a child control of RadTabStrip.</summary>
    public class Tab : WebControl
    {
        public string Text { get { return (string)ViewState["Text"] ?? ""; } set { ViewState["Text"] = value; } }
        public string Value { get { return (string)ViewState["Value"] ?? ""; } set { ViewState["Value"] = value; } }
        public string PageViewID { get { return (string)ViewState["PageViewID"] ?? ""; } set { ViewState["PageViewID"] = value; } }
        public string NavigateUrl { get { return (string)ViewState["NavigateUrl"] ?? ""; } set { ViewState["NavigateUrl"] = value; } }
    }

    public class TabCollection : IEnumerable
    {
        private readonly ArrayList _tabs = new ArrayList();

        internal TabCollection(ControlCollection controls)
        {
            foreach (Control control in controls)
            {
                if (control is Tab)
                {
                    _tabs.Add(control);
                }
            }
        }

        public Tab this[int index] { get { return (Tab)_tabs[index]; } }
        public int Count { get { return _tabs.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _tabs.GetEnumerator();
        }

        internal int IndexOf(Tab tab)
        {
            return _tabs.IndexOf(tab);
        }
    }

    /// <summary>Tabs are written directly inside the strip: &lt;x:RadTabStrip&gt;&lt;x:Tab ID=".." Text=".." /&gt;&lt;/x:RadTabStrip&gt;.</summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class RadTabStrip : WebControl, IPostBackEventHandler
    {
        public RadTabStrip() : base(HtmlTextWriterTag.Div) { }
        public TabCollection Tabs { get { return new TabCollection(Controls); } }
        public int SelectedIndex { get { return (int)(ViewState["SelectedIndex"] ?? 0); } set { ViewState["SelectedIndex"] = value; } }

        public Tab SelectedTab
        {
            get
            {
                TabCollection tabs = Tabs;
                return SelectedIndex >= 0 && SelectedIndex < tabs.Count ? tabs[SelectedIndex] : null;
            }
        }

        public string MultiPageID { get { return (string)ViewState["MultiPageID"] ?? ""; } set { ViewState["MultiPageID"] = value; } }

        protected override void AddParsedSubObject(object obj)
        {
            if (obj is Tab)
            {
                base.AddParsedSubObject(obj);
            }
        }

        public void RaisePostBackEvent(string eventArgument)
        {
            int index;
            if (int.TryParse(eventArgument, out index) && index >= 0 && index < Tabs.Count)
            {
                SelectedIndex = index;
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            base.OnPreRender(e);
            RadScript.Register(this);
            RadMultiPage pages = MultiPageID.Length > 0 ? NamingContainer.FindControl(MultiPageID) as RadMultiPage : null;
            Tab tab = SelectedTab;
            if (pages != null && tab != null)
            {
                int index = SelectedIndex;
                if (tab.PageViewID.Length > 0)
                {
                    Control view = pages.FindPageView(tab.PageViewID);
                    index = view != null ? pages.Views.IndexOf(view) : index;
                }
                pages.SelectedIndex = index;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("rts " + CssClass).Trim());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            TabCollection tabs = Tabs;
            for (int i = 0; i < tabs.Count; i++)
            {
                Tab tab = tabs[i];
                if (!tab.Visible)
                {
                    continue;
                }
                string css = i == SelectedIndex ? "rtsSel" : (tab.Enabled ? "" : "rtsDis");
                if (!tab.Enabled)
                {
                    writer.Write("<span class=\"{0}\">{1}</span>", css, HttpUtility.HtmlEncode(tab.Text));
                    continue;
                }
                string href = tab.NavigateUrl.Length > 0 ? RadScript.Url(this, tab.NavigateUrl)
                    : Page.ClientScript.GetPostBackClientHyperlink(this, i.ToString());
                writer.Write("<a href=\"{0}\" class=\"{1}\">{2}</a>", RadScript.Attr(href), css, HttpUtility.HtmlEncode(tab.Text));
            }
        }
    }

    [ParseChildren(false)]
    [PersistChildren(true)]
    public class PageView : WebControl
    {
        public PageView() : base(HtmlTextWriterTag.Div) { }
    }

    /// <summary>Renders every PageView (their inputs keep posting back) and hides all but the selected one.</summary>
    [ParseChildren(false)]
    [PersistChildren(true)]
    public class RadMultiPage : WebControl
    {
        public RadMultiPage() : base(HtmlTextWriterTag.Div) { }
        public int SelectedIndex { get { return (int)(ViewState["SelectedIndex"] ?? 0); } set { ViewState["SelectedIndex"] = value; } }

        internal ArrayList Views
        {
            get
            {
                ArrayList views = new ArrayList();
                foreach (Control control in Controls)
                {
                    if (control is PageView)
                    {
                        views.Add(control);
                    }
                }
                return views;
            }
        }

        internal Control FindPageView(string id)
        {
            foreach (Control view in Views)
            {
                if (view.ID == id)
                {
                    return view;
                }
            }
            return null;
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ArrayList views = Views;
            for (int i = 0; i < views.Count; i++)
            {
                PageView view = (PageView)views[i];
                if (i != SelectedIndex)
                {
                    view.Style[HtmlTextWriterStyle.Display] = "none";
                }
                view.RenderControl(writer);
            }
        }
    }

    /// <summary>Shared part of the date and time pickers: an input of the given type holding SelectedDate.</summary>
    public abstract class RadInputPicker : WebControl, IPostBackDataHandler
    {
        private CultureInfo _culture = CultureInfo.CurrentCulture;
        protected abstract string InputType { get; }
        protected abstract string Format { get; }
        public DateTime SelectedDate { get { return (DateTime)(ViewState["SelectedDate"] ?? DateTime.Today); } set { ViewState["SelectedDate"] = value; } }
        /// <summary>
        /// Culture is only stored in this stub. Parsing and formatting below always use the
        /// invariant culture and fixed formats, while Telerik's pickers show the date in the given
        /// Culture.
        /// </summary>
        public CultureInfo Culture { get { return _culture; } set { _culture = value; } }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            DateTime value;
            string posted = postCollection[postDataKey];
            if (posted != null && DateTime.TryParseExact(posted, new string[] { Format, "yyyy-MM-ddTHH:mm", "HH:mm:ss" },
                CultureInfo.InvariantCulture, DateTimeStyles.None, out value))
            {
                DateTime old = SelectedDate;
                SelectedDate = InputType == "time" ? old.Date + value.TimeOfDay : value.Date + old.TimeOfDay;
            }
            // Returning false every time means RaisePostDataChangedEvent is never called in this
            // stub, so no change event fires. Telerik's pickers raise SelectedDateChanged when the
            // posted date differs.
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        protected override void Render(HtmlTextWriter writer)
        {
            AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Type, InputType);
            writer.AddAttribute(HtmlTextWriterAttribute.Name, UniqueID);
            writer.AddAttribute(HtmlTextWriterAttribute.Value, SelectedDate.ToString(Format, CultureInfo.InvariantCulture));
            if (!IsEnabled)
            {
                writer.AddAttribute(HtmlTextWriterAttribute.Disabled, "disabled");
            }
            writer.RenderBeginTag(HtmlTextWriterTag.Input);
            writer.RenderEndTag();
        }
    }

    public class RadDatePicker : RadInputPicker
    {
        protected override string InputType { get { return "date"; } }
        protected override string Format { get { return "yyyy-MM-dd"; } }
    }

    public class RadTimePicker : RadInputPicker
    {
        protected override string InputType { get { return "time"; } }
        protected override string Format { get { return "HH:mm"; } }
    }
}
