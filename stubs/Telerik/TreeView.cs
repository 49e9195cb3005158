// Stand-in for Telerik RadControls (not served): RadTreeView, RadTreeNode, RadTreeNodeCollection,
// RadTreeNodeEventArgs and ExpandMode. The tree renders nested ul/li links, keeps its nodes in
// ViewState, posts the selected/expanded/checked nodes in a hidden field and raises NodeClick,
// NodeExpand and NodeDrop through ordinary postbacks. LoadContentFile reads
// <Tree><Node Text=".." Value=".." NavigateUrl=".." Target=".." ImageUrl=".." ToolTip=".."
// Category=".." Expanded="true"><Node .../></Node></Tree>.
using System;
using System.Collections;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Text;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Xml;

namespace Telerik.WebControls
{
    public enum ExpandMode
    {
        ClientSide,
        ServerSide
    }

    public class RadTreeNodeEventArgs : EventArgs
    {
        public RadTreeNodeEventArgs(RadTreeNode node)
        {
            NodeClicked = node;
        }

        public RadTreeNodeEventArgs(RadTreeNode source, RadTreeNode dest)
        {
            SourceDragNode = source;
            DestDragNode = dest;
        }

        public RadTreeNode NodeClicked { get; private set; }
        public RadTreeNode SourceDragNode { get; private set; }
        public RadTreeNode DestDragNode { get; private set; }
    }

    public delegate void RadTreeNodeEventHandler(object o, RadTreeNodeEventArgs e);

    public class RadTreeNodeCollection : CollectionBase
    {
        private readonly RadTreeView _tree;
        private readonly RadTreeNode _node;

        internal RadTreeNodeCollection(RadTreeView tree, RadTreeNode node)
        {
            _tree = tree;
            _node = node;
        }

        public RadTreeNode this[int index] { get { return (RadTreeNode)List[index]; } }

        public void Add(RadTreeNode node)
        {
            List.Add(node);
        }

        public void Remove(RadTreeNode node)
        {
            List.Remove(node);
        }

        public RadTreeNode FindNodeByValue(string value)
        {
            foreach (RadTreeNode node in List)
            {
                if (node.Value == value)
                {
                    return node;
                }
                RadTreeNode found = node.Nodes.FindNodeByValue(value);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        protected override void OnInsert(int index, object value)
        {
            RadTreeNode node = (RadTreeNode)value;
            if (node.Collection != null)
            {
                node.Collection.Remove(node);
            }
        }

        protected override void OnInsertComplete(int index, object value)
        {
            RadTreeNode node = (RadTreeNode)value;
            node.Collection = this;
            node.ParentNode = _node;
            node.OwnerTree = _tree;
        }

        protected override void OnRemoveComplete(int index, object value)
        {
            RadTreeNode node = (RadTreeNode)value;
            node.Collection = null;
            node.ParentNode = null;
            node.OwnerTree = null;
        }

        protected override void OnClear()
        {
            foreach (RadTreeNode node in List)
            {
                node.Collection = null;
                node.ParentNode = null;
                node.OwnerTree = null;
            }
        }
    }

    /// <summary>A tree node; a WebControl only so that the code can pass it where one is expected.</summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadTreeNode : WebControl
    {
        private RadTreeNodeCollection _nodes;
        private bool _selected;
        public RadTreeNode() : this("", "") { }
        public RadTreeNode(string text) : this(text, "") { }

        public RadTreeNode(string text, string value)
        {
            Text = text;
            Value = value;
            ExpandMode = ExpandMode.ClientSide;
        }

        public string Text { get; set; }
        public string Value { get; set; }
        public string ImageUrl { get; set; }
        public string NavigateUrl { get; set; }
        public string Target { get; set; }
        public string Category { get; set; }
        public bool Expanded { get; set; }
        public bool Checked { get; set; }
        public ExpandMode ExpandMode { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTreeNodeCollection Nodes { get { return _nodes ?? (_nodes = new RadTreeNodeCollection(null, this)); } }
        internal RadTreeNodeCollection Collection { get; set; }
        internal RadTreeNode ParentNode { get; set; }
        internal RadTreeView OwnerTree { get; set; }
        public new RadTreeNode Parent { get { return ParentNode; } }
        public RadTreeView TreeView { get { return ParentNode != null ? ParentNode.TreeView : OwnerTree; } }

        public bool Selected
        {
            get { return _selected; }
            set
            {
                if (value && TreeView != null)
                {
                    foreach (RadTreeNode node in TreeView.GetAllNodes())
                    {
                        node._selected = false;
                    }
                }
                _selected = value;
            }
        }

        public void Remove()
        {
            if (Collection != null)
            {
                Collection.Remove(this);
            }
        }

        public void ExpandParentNodes()
        {
            for (RadTreeNode node = Parent; node != null; node = node.Parent)
            {
                node.Expanded = true;
            }
        }

        internal object Save()
        {
            object[] kids = new object[Nodes.Count];
            for (int i = 0; i < kids.Length; i++)
            {
                kids[i] = Nodes[i].Save();
            }
            int flags = (Expanded ? 1 : 0) | (Checked ? 2 : 0) | (_selected ? 4 : 0)
                | (Enabled ? 0 : 8) | (ExpandMode == ExpandMode.ServerSide ? 16 : 0);
            return new object[] { Text, Value, ImageUrl, NavigateUrl, Target, Category, ToolTip, flags, kids };
        }

        internal static RadTreeNode FromState(object state)
        {
            object[] s = (object[])state;
            RadTreeNode node = new RadTreeNode((string)s[0], (string)s[1]);
            node.ImageUrl = (string)s[2];
            node.NavigateUrl = (string)s[3];
            node.Target = (string)s[4];
            node.Category = (string)s[5];
            node.ToolTip = (string)s[6];
            int flags = (int)s[7];
            node.Expanded = (flags & 1) != 0;
            node.Checked = (flags & 2) != 0;
            node._selected = (flags & 4) != 0;
            node.Enabled = (flags & 8) == 0;
            node.ExpandMode = (flags & 16) != 0 ? ExpandMode.ServerSide : ExpandMode.ClientSide;
            foreach (object kid in (object[])s[8])
            {
                node.Nodes.Add(FromState(kid));
            }
            return node;
        }
    }

    /// <summary>
    /// Tree view. Client hooks: BeforeClientClick="fn" (fn(node) returning false cancels a click),
    /// OnClientContextMenu="fn" (fn(node, event) on right click, after the node is selected),
    /// ImagesBaseDir prefixes relative node ImageUrls; with DragAndDrop a node dropped on another
    /// calls ClientID_drop(srcValue, destValue), which posts back and raises NodeDrop.
    /// The node object passed to hooks has Value, Text, Category, Index and Element.
    /// </summary>
    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadTreeView : WebControl, IPostBackDataHandler, IPostBackEventHandler
    {
        private RadTreeNodeCollection _nodes;
        public RadTreeView() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public RadTreeNodeCollection Nodes { get { return _nodes ?? (_nodes = new RadTreeNodeCollection(this, null)); } }
        public bool CheckBoxes { get { return (bool)(ViewState["CheckBoxes"] ?? false); } set { ViewState["CheckBoxes"] = value; } }
        public bool DragAndDrop { get { return (bool)(ViewState["DragAndDrop"] ?? false); } set { ViewState["DragAndDrop"] = value; } }
        public string BeforeClientClick { get { return (string)ViewState["BeforeClientClick"] ?? ""; } set { ViewState["BeforeClientClick"] = value; } }
        public string OnClientContextMenu { get { return (string)ViewState["OnClientContextMenu"] ?? ""; } set { ViewState["OnClientContextMenu"] = value; } }
        public string ImagesBaseDir { get { return (string)ViewState["ImagesBaseDir"] ?? ""; } set { ViewState["ImagesBaseDir"] = value; } }
        public event RadTreeNodeEventHandler NodeClick;
        public event RadTreeNodeEventHandler NodeExpand;
        public event RadTreeNodeEventHandler NodeDrop;

        public RadTreeNode SelectedNode
        {
            get
            {
                foreach (RadTreeNode node in GetAllNodes())
                {
                    if (node.Selected)
                    {
                        return node;
                    }
                }
                return null;
            }
        }

        public ArrayList CheckedNodes
        {
            get
            {
                ArrayList list = new ArrayList();
                foreach (RadTreeNode node in GetAllNodes())
                {
                    if (node.Checked)
                    {
                        list.Add(node);
                    }
                }
                return list;
            }
        }

        /// <summary>All nodes, depth first in document order.</summary>
        public ArrayList GetAllNodes()
        {
            ArrayList list = new ArrayList();
            Collect(Nodes, list);
            return list;
        }

        private static void Collect(RadTreeNodeCollection nodes, ArrayList list)
        {
            foreach (RadTreeNode node in nodes)
            {
                list.Add(node);
                Collect(node.Nodes, list);
            }
        }

        public RadTreeNode FindNodeByValue(string value)
        {
            return Nodes.FindNodeByValue(value);
        }

        public void LoadContentFile(string path)
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(RadScript.MapPath(this, path));
            Nodes.Clear();
            LoadXml(doc.DocumentElement, Nodes);
        }

        private static void LoadXml(XmlElement parent, RadTreeNodeCollection nodes)
        {
            foreach (XmlNode child in parent.ChildNodes)
            {
                XmlElement e = child as XmlElement;
                if (e == null)
                {
                    continue;
                }
                if (e.Name != "Node")
                {
                    LoadXml(e, nodes);
                    continue;
                }
                RadTreeNode node = new RadTreeNode(RadScript.XmlAttr(e, "Text") ?? "", RadScript.XmlAttr(e, "Value") ?? "");
                node.NavigateUrl = RadScript.XmlAttr(e, "NavigateUrl");
                node.Target = RadScript.XmlAttr(e, "Target");
                node.ImageUrl = RadScript.XmlAttr(e, "ImageUrl");
                node.ToolTip = RadScript.XmlAttr(e, "ToolTip") ?? "";
                node.Category = RadScript.XmlAttr(e, "Category");
                node.Expanded = string.Equals(RadScript.XmlAttr(e, "Expanded"), "true", StringComparison.OrdinalIgnoreCase);
                nodes.Add(node);
                LoadXml(e, node.Nodes);
            }
        }

        protected override object SaveViewState()
        {
            object[] nodes = new object[Nodes.Count];
            for (int i = 0; i < nodes.Length; i++)
            {
                nodes[i] = Nodes[i].Save();
            }
            return new object[] { base.SaveViewState(), nodes };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] s = (object[])savedState;
            base.LoadViewState(s[0]);
            Nodes.Clear();
            foreach (object node in (object[])s[1])
            {
                Nodes.Add(RadTreeNode.FromState(node));
            }
        }

        public bool LoadPostData(string postDataKey, NameValueCollection postCollection)
        {
            string[] parts = (postCollection[postDataKey] ?? "").Split('|');
            if (parts.Length != 3)
            {
                return false;
            }
            ArrayList all = GetAllNodes();
            ArrayList expanded = new ArrayList(parts[1].Split(','));
            ArrayList checkedList = new ArrayList(parts[2].Split(','));
            for (int i = 0; i < all.Count; i++)
            {
                RadTreeNode node = (RadTreeNode)all[i];
                string index = i.ToString();
                if (node.Nodes.Count > 0)
                {
                    node.Expanded = expanded.Contains(index);
                }
                if (CheckBoxes && Enabled)
                {
                    node.Checked = checkedList.Contains(index);
                }
            }
            int selected;
            if (int.TryParse(parts[0], out selected) && selected < all.Count)
            {
                ((RadTreeNode)all[selected]).Selected = true;
            }
            return false;
        }

        public void RaisePostDataChangedEvent() { }

        public void RaisePostBackEvent(string eventArgument)
        {
            string arg = eventArgument ?? "";
            if (arg.StartsWith("d:"))
            {
                string[] p = arg.Substring(2).Split(':');
                RadTreeNode source = FindNodeByValue(Uri.UnescapeDataString(p[0]));
                RadTreeNode dest = p.Length > 1 ? FindNodeByValue(Uri.UnescapeDataString(p[1])) : null;
                RadTreeNodeEventHandler drop = NodeDrop;
                if (source != null && dest != null && drop != null)
                {
                    drop(this, new RadTreeNodeEventArgs(source, dest));
                }
                return;
            }
            ArrayList all = GetAllNodes();
            int index;
            if (arg.Length < 3 || !int.TryParse(arg.Substring(2), out index) || index >= all.Count)
            {
                return;
            }
            RadTreeNode node = (RadTreeNode)all[index];
            RadTreeNodeEventHandler handler = arg[0] == 'e' ? NodeExpand : NodeClick;
            if (arg[0] == 'c')
            {
                node.Selected = true;
            }
            if (handler != null)
            {
                handler(this, new RadTreeNodeEventArgs(node));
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
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("rt " + CssClass).Trim());
            writer.AddAttribute("data-uid", UniqueID);
            writer.AddAttribute("data-pb", NodeClick != null ? "1" : "0");
            writer.AddAttribute("data-off", Enabled ? "0" : "1");
            writer.AddAttribute("data-before", BeforeClientClick);
            writer.AddAttribute("data-ctx", OnClientContextMenu);
            if (Height != Unit.Empty)
            {
                writer.AddStyleAttribute(HtmlTextWriterStyle.Overflow, "auto");
            }
            if (DragAndDrop)
            {
                writer.AddAttribute("ondragstart", "RadStub.drag(event)");
                writer.AddAttribute("ondragover", "event.preventDefault()");
                writer.AddAttribute("ondrop", "RadStub.drop(event)");
            }
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            ArrayList all = GetAllNodes();
            StringBuilder state = new StringBuilder();
            ArrayList expanded = new ArrayList();
            ArrayList checkedList = new ArrayList();
            string selected = "";
            for (int i = 0; i < all.Count; i++)
            {
                RadTreeNode node = (RadTreeNode)all[i];
                if (node.Selected)
                {
                    selected = i.ToString();
                }
                if (node.Expanded && node.Nodes.Count > 0)
                {
                    expanded.Add(i.ToString());
                }
                if (node.Checked)
                {
                    checkedList.Add(i.ToString());
                }
            }
            state.Append(selected).Append('|').Append(string.Join(",", (string[])expanded.ToArray(typeof(string))))
                .Append('|').Append(string.Join(",", (string[])checkedList.ToArray(typeof(string))));
            writer.Write("<input type=\"hidden\" name=\"{0}\" id=\"{1}_s\" value=\"{2}\" />", UniqueID, ClientID, state);
            int counter = 0;
            RenderNodes(writer, Nodes, ref counter, true);
            if (DragAndDrop)
            {
                writer.Write("<script type=\"text/javascript\">function {0}_drop(s, d) {{ __doPostBack('{1}', 'd:' + encodeURIComponent(s) + ':' + encodeURIComponent(d)); }}</script>",
                    ClientID, RadScript.Js(UniqueID));
            }
        }

        private void RenderNodes(HtmlTextWriter writer, RadTreeNodeCollection nodes, ref int counter, bool visible)
        {
            writer.Write(visible ? "<ul>" : "<ul style=\"display:none\">");
            foreach (RadTreeNode node in nodes)
            {
                int index = counter++;
                writer.Write("<li data-i=\"{0}\" data-v=\"{1}\" data-c=\"{2}\"{3}>", index, RadScript.Attr(node.Value),
                    RadScript.Attr(node.Category), node.Selected ? " class=\"rtSel\"" : "");
                bool hasKids = node.Nodes.Count > 0;
                if (hasKids || (node.ExpandMode == ExpandMode.ServerSide && !node.Expanded))
                {
                    writer.Write("<span class=\"rtTog\" onclick=\"RadStub.tog(this)\">{0}</span>", hasKids && node.Expanded ? "&minus;" : "+");
                }
                else
                {
                    writer.Write("<span class=\"rtTog\"></span>");
                }
                if (CheckBoxes)
                {
                    writer.Write("<input type=\"checkbox\" onclick=\"RadStub.sync(RadStub.root(this))\"{0}{1} />",
                        node.Checked ? " checked=\"checked\"" : "", Enabled && node.Enabled ? "" : " disabled=\"disabled\"");
                }
                if (!string.IsNullOrEmpty(node.ImageUrl))
                {
                    string url = node.ImageUrl;
                    if (!url.StartsWith("~") && !url.StartsWith("/") && !url.Contains("://"))
                    {
                        url = ImagesBaseDir + url;
                    }
                    writer.Write("<img src=\"{0}\" alt=\"\" /> ", RadScript.Attr(RadScript.Url(this, url)));
                }
                writer.Write("<a href=\"{0}\"{1}{2}{3} onclick=\"return RadStub.click(this)\" oncontextmenu=\"return RadStub.ctx(this, event)\">{4}</a>",
                    string.IsNullOrEmpty(node.NavigateUrl) ? "#" : RadScript.Attr(RadScript.Url(this, node.NavigateUrl)),
                    string.IsNullOrEmpty(node.Target) ? "" : " target=\"" + RadScript.Attr(node.Target) + "\"",
                    string.IsNullOrEmpty(node.ToolTip) ? "" : " title=\"" + RadScript.Attr(node.ToolTip) + "\"",
                    DragAndDrop ? " draggable=\"true\"" : "",
                    System.Web.HttpUtility.HtmlEncode(node.Text));
                if (hasKids)
                {
                    RenderNodes(writer, node.Nodes, ref counter, node.Expanded);
                }
                writer.Write("</li>");
            }
            writer.Write("</ul>");
        }
    }
}
