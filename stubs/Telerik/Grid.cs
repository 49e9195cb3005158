// Stand-in for Telerik RadControls (not served): RadGrid with its MasterTableView (GridTableView),
// columns (GridBoundColumn, GridTemplateColumn, GridButtonColumn, GridEditCommandColumn), items
// (GridDataItem, GridEditFormItem, GridCommandItem, ...), data keys and event args. The grid
// raises NeedDataSource when it needs data (first showing, Rebind(), after Delete/Update/Insert,
// edit mode and paging), renders an HTML table, raises ItemDataBound per item, rebuilds its items
// from ViewState on postback so command buttons raise ItemCommand and then
// Delete/Update/InsertCommand, and keeps DataKeyValues.
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace Telerik.WebControls
{
    public enum GridButtonColumnType
    {
        LinkButton,
        PushButton,
        ImageButton
    }

    public enum GridCommandItemDisplay
    {
        None,
        Top,
        Bottom,
        TopAndBottom
    }

    public class GridNeedDataSourceEventArgs : EventArgs
    {
    }

    public class GridItemEventArgs : EventArgs
    {
        public GridItemEventArgs(GridItem item)
        {
            Item = item;
        }

        public GridItem Item { get; private set; }
    }

    public class GridCommandEventArgs : CommandEventArgs
    {
        public GridCommandEventArgs(GridItem item, object commandSource, CommandEventArgs e) : base(e)
        {
            Item = item;
            CommandSource = commandSource;
        }

        public GridItem Item { get; private set; }
        public object CommandSource { get; private set; }
        public bool Canceled { get; set; }
    }

    public delegate void GridNeedDataSourceEventHandler(object source, GridNeedDataSourceEventArgs e);
    public delegate void GridItemEventHandler(object sender, GridItemEventArgs e);
    public delegate void GridCommandEventHandler(object source, GridCommandEventArgs e);

    public class GridDataKey
    {
        private readonly string[] _names;
        private readonly object[] _values;

        internal GridDataKey(string[] names, object[] values)
        {
            _names = names;
            _values = values;
        }

        public object this[string keyName]
        {
            get
            {
                int index = Array.IndexOf(_names, keyName);
                return index >= 0 ? _values[index] : null;
            }
        }
    }

    public class GridDataKeyArray : IEnumerable
    {
        private readonly ArrayList _keys = new ArrayList();
        public GridDataKey this[int index] { get { return (GridDataKey)_keys[index]; } }
        public int Count { get { return _keys.Count; } }

        internal void Add(GridDataKey key)
        {
            _keys.Add(key);
        }

        public IEnumerator GetEnumerator()
        {
            return _keys.GetEnumerator();
        }
    }

    // ---------------------------------------------------------------- columns

    public abstract class GridColumn
    {
        private string _uniqueName;
        private readonly TableItemStyle _headerStyle = new TableItemStyle();
        private readonly TableItemStyle _itemStyle = new TableItemStyle();

        protected GridColumn()
        {
            Visible = true;
            HeaderText = "";
        }

        public string UniqueName { get { return _uniqueName ?? DefaultUniqueName; } set { _uniqueName = value; } }
        public string HeaderText { get; set; }
        public bool Visible { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle HeaderStyle { get { return _headerStyle; } }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public TableItemStyle ItemStyle { get { return _itemStyle; } }
        protected virtual string DefaultUniqueName { get { return ""; } }

        /// <summary>Creates the cell's controls; runs when items are built and when rebuilt on postback.</summary>
        internal virtual void InitCell(TableCell cell, int columnIndex) { }

        /// <summary>Fills the cell from the data item; the answer is kept in ViewState for RestoreCell.</summary>
        internal virtual string BindCell(TableCell cell, object dataItem)
        {
            return null;
        }

        internal virtual void RestoreCell(TableCell cell, string state) { }
    }

    public class GridBoundColumn : GridColumn
    {
        public GridBoundColumn()
        {
            DataField = "";
            HtmlEncode = true;
        }

        public string DataField { get; set; }
        public string DataFormatString { get; set; }
        public bool HtmlEncode { get; set; }
        public bool ReadOnly { get; set; }
        protected override string DefaultUniqueName { get { return DataField; } }

        internal override string BindCell(TableCell cell, object dataItem)
        {
            object value = dataItem == null ? null : RadData.Value(dataItem, DataField);
            string text = value == null ? "" : (string.IsNullOrEmpty(DataFormatString) ? value.ToString() : string.Format(DataFormatString, value));
            cell.Text = HtmlEncode ? HttpUtility.HtmlEncode(text) : text;
            return cell.Text;
        }

        internal override void RestoreCell(TableCell cell, string state)
        {
            cell.Text = state ?? "";
        }
    }

    public class GridTemplateColumn : GridColumn
    {
        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridItem))]
        public ITemplate ItemTemplate { get; set; }

        internal override void InitCell(TableCell cell, int columnIndex)
        {
            if (ItemTemplate != null)
            {
                ItemTemplate.InstantiateIn(cell);
            }
        }
    }

    /// <summary>A command button per row: Controls[0] of the cell is the LinkButton/Button/ImageButton.</summary>
    public class GridButtonColumn : GridColumn
    {
        public GridButtonColumn()
        {
            Text = "";
            CommandName = "";
        }

        public string CommandName { get; set; }
        public string CommandArgument { get; set; }
        public string Text { get; set; }
        public string DataTextField { get; set; }
        public string DataTextFormatString { get; set; }
        public GridButtonColumnType ButtonType { get; set; }
        public string ImageUrl { get; set; }
        public string ConfirmText { get; set; }
        protected override string DefaultUniqueName { get { return CommandName + "Column"; } }

        internal override void InitCell(TableCell cell, int columnIndex)
        {
            IButtonControl button;
            string confirm = string.IsNullOrEmpty(ConfirmText) ? null : "return confirm('" + RadScript.Js(ConfirmText) + "');";
            if (ButtonType == GridButtonColumnType.ImageButton)
            {
                ImageButton image = new ImageButton { ImageUrl = ImageUrl ?? "", AlternateText = Text, ToolTip = Text, OnClientClick = confirm };
                button = image;
            }
            else if (ButtonType == GridButtonColumnType.PushButton)
            {
                button = new Button { OnClientClick = confirm, UseSubmitBehavior = false };
            }
            else
            {
                button = new LinkButton { OnClientClick = confirm };
            }
            Control control = (Control)button;
            control.ID = "b" + columnIndex;
            button.Text = Text;
            button.CommandName = CommandName;
            button.CommandArgument = CommandArgument ?? "";
            button.CausesValidation = false;
            cell.Controls.Add(control);
        }

        internal override string BindCell(TableCell cell, object dataItem)
        {
            if (string.IsNullOrEmpty(DataTextField) || dataItem == null)
            {
                return null;
            }
            object value = RadData.Value(dataItem, DataTextField);
            string text = value == null ? "" : (string.IsNullOrEmpty(DataTextFormatString) ? value.ToString() : string.Format(DataTextFormatString, value));
            RestoreCell(cell, HttpUtility.HtmlEncode(text));
            return ((IButtonControl)cell.Controls[0]).Text;
        }

        internal override void RestoreCell(TableCell cell, string state)
        {
            if (state != null)
            {
                ((IButtonControl)cell.Controls[0]).Text = state;
            }
        }
    }

    public class GridEditCommandColumn : GridButtonColumn
    {
        public GridEditCommandColumn()
        {
            CommandName = "Edit";
            Text = "Edit";
        }

        public string EditText { get { return Text; } set { Text = value; } }
    }

    public class GridColumnCollection : CollectionBase
    {
        public GridColumn this[int index] { get { return (GridColumn)List[index]; } }

        public void Add(GridColumn column)
        {
            List.Add(column);
        }

        public GridColumn FindByUniqueName(string uniqueName)
        {
            foreach (GridColumn column in List)
            {
                if (column.UniqueName == uniqueName)
                {
                    return column;
                }
            }
            return null;
        }
    }

    public class GridEditFormSettings
    {
        public string EditFormType { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridItem))]
        public ITemplate FormTemplate { get; set; }
    }

    /// <summary>The grid's table: columns, data keys, command item and edit form settings.</summary>
    [ParseChildren(true)]
    public class GridTableView
    {
        private readonly GridColumnCollection _columns = new GridColumnCollection();
        private readonly GridEditFormSettings _editFormSettings = new GridEditFormSettings();

        public GridTableView()
        {
            AutoGenerateColumns = true;
            DataKeyNames = new string[0];
            NoMasterRecordsText = "No records to display.";
            DataKeyValues = new GridDataKeyArray();
        }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridColumnCollection Columns { get { return _columns; } }

        [TypeConverter(typeof(StringArrayConverter))]
        public string[] DataKeyNames { get; set; }
        public GridDataKeyArray DataKeyValues { get; internal set; }
        public bool AutoGenerateColumns { get; set; }
        public string NoMasterRecordsText { get; set; }
        public GridCommandItemDisplay CommandItemDisplay { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        [TemplateContainer(typeof(GridItem))]
        public ITemplate CommandItemTemplate { get; set; }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridEditFormSettings EditFormSettings { get { return _editFormSettings; } }
    }

    // ---------------------------------------------------------------- items

    public class GridItem : TableRow, INamingContainer, IDataItemContainer
    {
        internal GridItem(int itemIndex)
        {
            ItemIndex = itemIndex;
        }

        public int ItemIndex { get; private set; }
        public object DataItem { get; internal set; }
        int IDataItemContainer.DataItemIndex { get { return ItemIndex; } }
        int IDataItemContainer.DisplayIndex { get { return ItemIndex; } }
    }

    public class GridHeaderItem : GridItem
    {
        internal GridHeaderItem() : base(-1) { }
    }

    public class GridPagerItem : GridItem
    {
        internal GridPagerItem() : base(-1) { }
    }

    public class GridCommandItem : GridItem
    {
        internal GridCommandItem() : base(-1) { }
    }

    /// <summary>An item with one cell per column, reachable by the column's UniqueName.</summary>
    public class GridEditableItem : GridItem
    {
        private readonly Hashtable _cells = new Hashtable();
        internal GridEditableItem(int itemIndex) : base(itemIndex) { }

        public TableCell this[string columnUniqueName]
        {
            get
            {
                TableCell cell = (TableCell)_cells[columnUniqueName];
                if (cell == null)
                {
                    throw new ArgumentException("No grid column with UniqueName '" + columnUniqueName + "'.");
                }
                return cell;
            }
        }

        internal void MapCell(string name, TableCell cell)
        {
            if (!string.IsNullOrEmpty(name) && !_cells.ContainsKey(name))
            {
                _cells[name] = cell;
            }
        }
    }

    public class GridDataItem : GridEditableItem
    {
        internal GridDataItem(int itemIndex) : base(itemIndex) { }
    }

    /// <summary>The edit (or insert, ItemIndex -1) form: the FormTemplate plus hidden cells per column.</summary>
    public class GridEditFormItem : GridEditableItem
    {
        internal GridEditFormItem(int itemIndex) : base(itemIndex) { }
        public bool IsInsert { get { return ItemIndex < 0; } }
    }

    // ---------------------------------------------------------------- grid

    [ParseChildren(true)]
    [PersistChildren(false)]
    public class RadGrid : WebControl, INamingContainer, IPostBackEventHandler
    {
        private readonly GridTableView _master = new GridTableView();
        private object _dataSource;
        private bool _bound;
        private bool _needRebind;
        private ArrayList _texts = new ArrayList();      // string-or-null object[] per data item
        private object[] _editTexts;
        private ArrayList _keys = new ArrayList();       // object[] per data item
        private string[] _autoColumns;
        private int _pageCount = 1;
        private bool _restored;
        public RadGrid() : base(HtmlTextWriterTag.Div) { }

        [PersistenceMode(PersistenceMode.InnerProperty)]
        public GridTableView MasterTableView { get { return _master; } }
        public object DataSource { get { return _dataSource; } set { _dataSource = value; } }
        public string DataMember { get; set; }
        public bool AllowPaging { get { return (bool)(ViewState["AllowPaging"] ?? false); } set { ViewState["AllowPaging"] = value; } }
        public int PageSize { get { return (int)(ViewState["PageSize"] ?? 10); } set { ViewState["PageSize"] = value; } }
        public int CurrentPageIndex { get { return (int)(ViewState["CurrentPageIndex"] ?? 0); } set { ViewState["CurrentPageIndex"] = value; } }

        /// <summary>Index (on the page) of the item being edited, -1 for none.</summary>
        public int EditIndex { get { return (int)(ViewState["EditIndex"] ?? -1); } set { ViewState["EditIndex"] = value; } }
        public bool IsInsertMode { get { return (bool)(ViewState["Insert"] ?? false); } set { ViewState["Insert"] = value; } }
        public event GridNeedDataSourceEventHandler NeedDataSource;
        public event GridItemEventHandler ItemDataBound;
        public event GridCommandEventHandler ItemCommand;
        public event GridCommandEventHandler DeleteCommand;
        public event GridCommandEventHandler UpdateCommand;
        public event GridCommandEventHandler InsertCommand;

        /// <summary>Raises NeedDataSource and binds the result.</summary>
        public void Rebind()
        {
            RaiseNeedDataSource();
            Bind();
        }

        /// <summary>Binds DataSource; asks for it with NeedDataSource when none was given.</summary>
        public override void DataBind()
        {
            if (_dataSource == null)
            {
                RaiseNeedDataSource();
            }
            Bind();
        }

        private void RaiseNeedDataSource()
        {
            GridNeedDataSourceEventHandler handler = NeedDataSource;
            if (handler != null)
            {
                handler(this, new GridNeedDataSourceEventArgs());
            }
        }

        private void Bind()
        {
            OnDataBinding(EventArgs.Empty);
            Build(RadData.Rows(_dataSource, DataMember));
            _bound = true;
            _needRebind = false;
        }

        protected override void CreateChildControls()
        {
            Controls.Clear();
            if (_restored)
            {
                Build(null);
            }
        }

        protected override void OnPreRender(EventArgs e)
        {
            if (!_bound && (_needRebind || !Page.IsPostBack || !EnableViewState || ViewState["Built"] == null))
            {
                Rebind();
            }
            base.OnPreRender(e);
            RadScript.Register(this);
        }

        protected override object SaveViewState()
        {
            ViewState["Built"] = true;
            return new object[] { base.SaveViewState(), _texts.ToArray(), _editTexts, _keys.ToArray(), _autoColumns, _pageCount };
        }

        protected override void LoadViewState(object savedState)
        {
            object[] s = (object[])savedState;
            base.LoadViewState(s[0]);
            _texts = new ArrayList((object[])s[1]);
            _editTexts = (object[])s[2];
            _keys = new ArrayList((object[])s[3]);
            _autoColumns = (string[])s[4];
            _pageCount = (int)s[5];
            LoadKeys();
            _restored = true;
            ChildControlsCreated = false;
        }

        private void LoadKeys()
        {
            MasterTableView.DataKeyValues = new GridDataKeyArray();
            foreach (object[] key in _keys)
            {
                MasterTableView.DataKeyValues.Add(new GridDataKey(MasterTableView.DataKeyNames, key));
            }
        }

        private ArrayList VisibleColumns(IEnumerable rows)
        {
            ArrayList columns = new ArrayList(MasterTableView.Columns);
            if (columns.Count == 0 && MasterTableView.AutoGenerateColumns)
            {
                if (rows != null)
                {
                    // Columns are generated only from the columns of a DataView's table. For any
                    // other source this stub adds no columns, while Telerik's RadGrid also
                    // generates columns from the public properties of the bound objects.
                    DataView view = rows as DataView;
                    ArrayList names = new ArrayList();
                    if (view != null)
                    {
                        foreach (DataColumn column in view.Table.Columns)
                        {
                            names.Add(column.ColumnName);
                        }
                    }
                    _autoColumns = (string[])names.ToArray(typeof(string));
                }
                foreach (string name in _autoColumns ?? new string[0])
                {
                    columns.Add(new GridBoundColumn { DataField = name, HeaderText = name });
                }
            }
            return columns;
        }

        /// <summary>Builds the item controls, from data when rows is given, else from ViewState.</summary>
        private void Build(IEnumerable rows)
        {
            Controls.Clear();
            ChildControlsCreated = true;
            ArrayList columns = VisibleColumns(rows);
            Table table = new Table { ID = "t", CellSpacing = 0, CellPadding = 3, CssClass = "rgMasterTable" };
            table.Style[HtmlTextWriterStyle.Width] = "100%";
            Controls.Add(table);
            GridTableView view = MasterTableView;
            if (view.CommandItemDisplay == GridCommandItemDisplay.Top || view.CommandItemDisplay == GridCommandItemDisplay.TopAndBottom)
            {
                AddCommandItem(table, columns.Count, "ct", rows != null);
            }
            GridHeaderItem header = new GridHeaderItem { ID = "h", CssClass = "rgHeader" };
            foreach (GridColumn column in columns)
            {
                TableHeaderCell cell = new TableHeaderCell { Text = column.HeaderText, Visible = column.Visible };
                cell.MergeStyle(column.HeaderStyle);
                header.Cells.Add(cell);
            }
            table.Rows.Add(header);

            ArrayList items = new ArrayList();
            if (rows != null)
            {
                _texts.Clear();
                _keys.Clear();
                _editTexts = null;
                int start = 0, count = 0;
                foreach (object row in rows)
                {
                    items.Add(row);
                }
                if (AllowPaging)
                {
                    _pageCount = Math.Max(1, (items.Count + PageSize - 1) / PageSize);
                    CurrentPageIndex = Math.Max(0, Math.Min(CurrentPageIndex, _pageCount - 1));
                    start = CurrentPageIndex * PageSize;
                }
                count = AllowPaging ? Math.Min(PageSize, items.Count - start) : items.Count;
                items = items.GetRange(start, Math.Max(0, count));
                if (EditIndex >= items.Count)
                {
                    EditIndex = -1;
                }
            }
            else
            {
                items.AddRange(new object[_texts.Count]);
            }

            if (IsInsertMode)
            {
                AddEditForm(table, columns, -1, rows != null ? BlankRow(rows) : null, rows != null);
            }
            for (int i = 0; i < items.Count; i++)
            {
                GridDataItem item = new GridDataItem(i) { ID = "i" + i, CssClass = i % 2 == 0 ? "rgRow" : "rgAltRow" };
                ArrayList cells = AddCells(item, columns);
                table.Rows.Add(item);
                object[] texts = new object[columns.Count];
                if (rows != null)
                {
                    item.DataItem = items[i];
                    for (int c = 0; c < columns.Count; c++)
                    {
                        texts[c] = ((GridColumn)columns[c]).BindCell((TableCell)cells[c], items[i]);
                    }
                    _texts.Add(texts);
                    object[] key = new object[view.DataKeyNames.Length];
                    for (int k = 0; k < key.Length; k++)
                    {
                        key[k] = RadData.Value(items[i], view.DataKeyNames[k]);
                    }
                    _keys.Add(key);
                    item.DataBind();
                    OnItemDataBound(item);
                }
                else
                {
                    Restore(columns, cells, (object[])_texts[i]);
                }
                if (i == EditIndex)
                {
                    AddEditForm(table, columns, i, items[i], rows != null);
                }
            }
            if (items.Count == 0)
            {
                TableRow empty = new TableRow();
                empty.Cells.Add(new TableCell { Text = HttpUtility.HtmlEncode(view.NoMasterRecordsText), ColumnSpan = Math.Max(1, columns.Count) });
                table.Rows.Add(empty);
            }
            if (view.CommandItemDisplay == GridCommandItemDisplay.Bottom || view.CommandItemDisplay == GridCommandItemDisplay.TopAndBottom)
            {
                AddCommandItem(table, columns.Count, "cb", rows != null);
            }
            if (AllowPaging && _pageCount > 1)
            {
                GridPagerItem pager = new GridPagerItem { ID = "p", CssClass = "rgPager" };
                pager.Cells.Add(new TableCell { ColumnSpan = Math.Max(1, columns.Count) });
                table.Rows.Add(pager);
            }
            if (rows != null)
            {
                LoadKeys();
            }
        }

        private static ArrayList AddCells(GridEditableItem item, ArrayList columns)
        {
            ArrayList cells = new ArrayList();
            for (int c = 0; c < columns.Count; c++)
            {
                GridColumn column = (GridColumn)columns[c];
                TableCell cell = new TableCell { Visible = column.Visible && !(item is GridEditFormItem) };
                cell.MergeStyle(column.ItemStyle);
                column.InitCell(cell, c);
                item.Cells.Add(cell);
                item.MapCell(column.UniqueName, cell);
                cells.Add(cell);
            }
            return cells;
        }

        private static void Restore(ArrayList columns, ArrayList cells, object[] texts)
        {
            for (int c = 0; c < columns.Count && texts != null && c < texts.Length; c++)
            {
                ((GridColumn)columns[c]).RestoreCell((TableCell)cells[c], (string)texts[c]);
            }
        }

        private void AddCommandItem(Table table, int span, string id, bool binding)
        {
            if (MasterTableView.CommandItemTemplate == null)
            {
                return;
            }
            GridCommandItem item = new GridCommandItem { ID = id, CssClass = "rgCommandRow" };
            TableCell cell = new TableCell { ColumnSpan = Math.Max(1, span) };
            MasterTableView.CommandItemTemplate.InstantiateIn(cell);
            item.Cells.Add(cell);
            table.Rows.Add(item);
            if (binding)
            {
                item.DataBind();
                OnItemDataBound(item);
            }
        }

        private void AddEditForm(Table table, ArrayList columns, int index, object dataItem, bool binding)
        {
            GridEditFormItem item = new GridEditFormItem(index) { ID = index < 0 ? "ins" : "e", CssClass = "rgEditForm" };
            ArrayList cells = AddCells(item, columns);
            TableCell form = new TableCell { ColumnSpan = Math.Max(1, columns.Count) };
            if (MasterTableView.EditFormSettings.FormTemplate != null)
            {
                MasterTableView.EditFormSettings.FormTemplate.InstantiateIn(form);
            }
            item.Cells.Add(form);
            table.Rows.Add(item);
            if (binding)
            {
                item.DataItem = dataItem;
                object[] texts = new object[columns.Count];
                for (int c = 0; c < columns.Count; c++)
                {
                    texts[c] = ((GridColumn)columns[c]).BindCell((TableCell)cells[c], dataItem);
                }
                _editTexts = texts;
                if (dataItem != null)
                {
                    item.DataBind();
                }
                OnItemDataBound(item);
            }
            else
            {
                Restore(columns, cells, _editTexts);
            }
        }

        /// <summary>An empty row of the bound table, so that the insert form's bindings find their fields.</summary>
        private static object BlankRow(IEnumerable rows)
        {
            DataView view = rows as DataView;
            if (view == null)
            {
                return null;
            }
            DataTable blank = view.Table.Clone();
            blank.PrimaryKey = null;
            blank.Constraints.Clear();
            foreach (DataColumn column in blank.Columns)
            {
                column.AllowDBNull = true;
            }
            blank.Rows.Add(blank.NewRow());
            return blank.DefaultView[0];
        }

        private void OnItemDataBound(GridItem item)
        {
            GridItemEventHandler handler = ItemDataBound;
            if (handler != null)
            {
                handler(this, new GridItemEventArgs(item));
            }
        }

        private void Raise(GridCommandEventHandler handler, GridCommandEventArgs e)
        {
            if (handler != null)
            {
                handler(this, e);
            }
        }

        protected override bool OnBubbleEvent(object source, EventArgs args)
        {
            CommandEventArgs command = args as CommandEventArgs;
            if (command == null)
            {
                return false;
            }
            Control control = source as Control;
            while (control != null && !(control is GridItem))
            {
                control = control.Parent;
            }
            GridCommandEventArgs e = new GridCommandEventArgs((GridItem)control, source, command);
            Raise(ItemCommand, e);
            if (e.Canceled)
            {
                return true;
            }
            switch (e.CommandName)
            {
                case "Delete":
                    Raise(DeleteCommand, e);
                    _needRebind = true;
                    break;
                case "Update":
                    Raise(UpdateCommand, e);
                    EditIndex = -1;
                    _needRebind = true;
                    break;
                case "PerformInsert":
                    Raise(InsertCommand, e);
                    IsInsertMode = false;
                    _needRebind = true;
                    break;
                // Edit and Cancel raise only ItemCommand here. Telerik's RadGrid also raises its
                // EditCommand and CancelCommand events for them.
                case "Edit":
                    EditIndex = e.Item != null ? e.Item.ItemIndex : -1;
                    IsInsertMode = false;
                    _needRebind = true;
                    break;
                case "InitInsert":
                    IsInsertMode = true;
                    EditIndex = -1;
                    _needRebind = true;
                    break;
                case "Cancel":
                    IsInsertMode = false;
                    EditIndex = -1;
                    _needRebind = true;
                    break;
                case "RebindGrid":
                    _needRebind = true;
                    break;
            }
            if (_needRebind)
            {
                _bound = false;
            }
            return true;
        }

        /// <summary>Pager links post "Page:n".</summary>
        public void RaisePostBackEvent(string eventArgument)
        {
            // A page link sets CurrentPageIndex directly and raises no PageIndexChanged event,
            // unlike Telerik's RadGrid.
            int page;
            if (eventArgument != null && eventArgument.StartsWith("Page:") && int.TryParse(eventArgument.Substring(5), out page))
            {
                CurrentPageIndex = page;
                EditIndex = -1;
                _needRebind = true;
                _bound = false;
            }
        }

        protected override void AddAttributesToRender(HtmlTextWriter writer)
        {
            base.AddAttributesToRender(writer);
            writer.AddAttribute(HtmlTextWriterAttribute.Class, ("RadGrid " + CssClass).Trim());
        }

        protected override void RenderContents(HtmlTextWriter writer)
        {
            GridPagerItem pager = FindControl("p") as GridPagerItem;
            if (pager != null)
            {
                TableCell cell = pager.Cells[0];
                cell.Controls.Clear();
                System.Text.StringBuilder links = new System.Text.StringBuilder();
                for (int i = 0; i < _pageCount; i++)
                {
                    if (i == CurrentPageIndex)
                    {
                        links.AppendFormat("<b>{0}</b> ", i + 1);
                    }
                    else
                    {
                        links.AppendFormat("<a href=\"{0}\">{1}</a> ", RadScript.Attr(Page.ClientScript.GetPostBackClientHyperlink(this, "Page:" + i)), i + 1);
                    }
                }
                cell.Text = links.ToString();
            }
            base.RenderContents(writer);
        }
    }
}
