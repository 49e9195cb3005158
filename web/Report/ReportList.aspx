<%@ Page Language="C#" Inherits="Report_ReportList" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Reports</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Reports</h2>
        <h3>Internet protocol sensors</h3>
        <radC:RadGrid ID="RadGridInetPro" runat="server"><MasterTableView><Columns>
            <radC:GridTemplateColumn UniqueName="Name" HeaderText="Report"><ItemTemplate><asp:HyperLink ID="L" runat="server" NavigateUrl='<%# Eval("FormUrl") %>' Text='<%# Eval("Name") %>' /></ItemTemplate></radC:GridTemplateColumn>
            <radC:GridBoundColumn DataField="Desc" UniqueName="Desc" HeaderText="Description" />
        </Columns></MasterTableView></radC:RadGrid>
        <h3>Windows sensors</h3>
        <radC:RadGrid ID="RadGridWindows" runat="server"><MasterTableView><Columns>
            <radC:GridTemplateColumn UniqueName="Name" HeaderText="Report"><ItemTemplate><asp:HyperLink ID="L" runat="server" NavigateUrl='<%# Eval("FormUrl") %>' Text='<%# Eval("Name") %>' /></ItemTemplate></radC:GridTemplateColumn>
            <radC:GridBoundColumn DataField="Desc" UniqueName="Desc" HeaderText="Description" />
        </Columns></MasterTableView></radC:RadGrid>
        <h3>Linux sensors</h3>
        <radC:RadGrid ID="RadGridLinux" runat="server"><MasterTableView><Columns>
            <radC:GridTemplateColumn UniqueName="Name" HeaderText="Report"><ItemTemplate><asp:HyperLink ID="L" runat="server" NavigateUrl='<%# Eval("FormUrl") %>' Text='<%# Eval("Name") %>' /></ItemTemplate></radC:GridTemplateColumn>
            <radC:GridBoundColumn DataField="Desc" UniqueName="Desc" HeaderText="Description" />
        </Columns></MasterTableView></radC:RadGrid>
        <h3>Managed switch sensors</h3>
        <radC:RadGrid ID="RadGridManagedSwitch" runat="server"><MasterTableView><Columns>
            <radC:GridTemplateColumn UniqueName="Name" HeaderText="Report"><ItemTemplate><asp:HyperLink ID="L" runat="server" NavigateUrl='<%# Eval("FormUrl") %>' Text='<%# Eval("Name") %>' /></ItemTemplate></radC:GridTemplateColumn>
            <radC:GridBoundColumn DataField="Desc" UniqueName="Desc" HeaderText="Description" />
        </Columns></MasterTableView></radC:RadGrid>
    </form>
</body>
</html>
