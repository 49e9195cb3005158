<%@ Page Language="C#" Inherits="Sensor_Snmp_MonitoringInfo" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Monitoring items</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <radG:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <h3><asp:Image ID="SensorImage" runat="server" /> Monitoring items: <asp:Label ID="SensorLabel" runat="server" /></h3>
        <asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="location.href='../Wmi/AddCounters.aspx' + location.search; return false;" />
        <asp:Button ID="DelButton" runat="server" Text="Delete" OnClientClick="if (confirm('Delete the selected items?')) RadAjaxManager1.AjaxRequest('DeleteItem'); return false;" />
        <asp:Button ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <asp:Button ID="AnalysisButton" runat="server" Text="Rules" OnClientClick="location.href='../Rule/ProblemAnalysis.aspx' + location.search; return false;" />
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="MonitoringInfo" />
        <asp:Label ID="LicenseErrorLabel" runat="server" Visible="false" ForeColor="Red" Text="The sensor licence does not allow adding or deleting items." />
        <table>
            <tr valign="top">
                <td><radG:RadTreeView ID="CatalogTreeView" runat="server" ImagesBaseDir="~/Images/" OnNodeClick="CatalogTreeView_NodeClick" /></td>
                <td>
                    <radG:RadGrid ID="PropGrid" runat="server" OnNeedDataSource="PropGrid_NeedDataSource">
                        <MasterTableView>
                            <Columns>
                                <radG:GridBoundColumn DataField="Name" UniqueName="Name" HeaderText="Property" />
                                <radG:GridBoundColumn DataField="Value" UniqueName="Value" HeaderText="Value" />
                            </Columns>
                        </MasterTableView>
                    </radG:RadGrid>
                </td>
            </tr>
        </table>
    </form>
</body>
</html>
