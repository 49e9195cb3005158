<%@ Page Language="C#" Inherits="Report_SensorReport" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Sensor reports</title></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Label ID="LabelTitle" runat="server" /></h2>
        <p>Sensor type: <asp:Localize ID="Localize2" runat="server" /></p>
        <radC:RadGrid ID="RadGridReport" runat="server" Visible="false"><MasterTableView><Columns>
            <radC:GridTemplateColumn UniqueName="Name" HeaderText="Report"><ItemTemplate><asp:HyperLink ID="L" runat="server" NavigateUrl='<%# GetUrl((string)Eval("FormUrl")) %>' Text='<%# Eval("Name") %>' /></ItemTemplate></radC:GridTemplateColumn>
            <radC:GridBoundColumn DataField="Desc" UniqueName="Desc" HeaderText="Description" />
        </Columns></MasterTableView></radC:RadGrid>
    </form>
</body>
</html>
