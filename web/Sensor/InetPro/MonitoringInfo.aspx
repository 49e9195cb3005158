<%@ Page Language="C#" Inherits="Sensor_InetPro_MonitoringInfo" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Internet protocol checks</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Image ID="SensorImage" runat="server" /> Internet protocol checks: <asp:Label ID="SensorLabel" runat="server" /></h3>
        <asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="AddItemMenu.Show(event); return false;" />
        <asp:Button ID="AnalysisButton" runat="server" Text="Rules" OnClientClick="location.href='../Rule/ProblemAnalysis.aspx' + location.search; return false;" />
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="MonitoringInfo" />
        <asp:Label ID="LicenseErrorLabel" runat="server" Visible="false" ForeColor="Red" Text="The sensor licence does not allow adding checks." />
        <radG:RadMenu ID="AddItemMenu" runat="server" IsContext="true" Flow="Vertical" />
        <radG:RadGrid ID="ItemGrid" runat="server" AllowPaging="true" PageSize="20" OnNeedDataSource="ItemGrid_NeedDataSource" OnDeleteCommand="ItemGrid_DeleteCommand">
            <MasterTableView DataKeyNames="ip_id" NoMasterRecordsText="No checks.">
                <Columns>
                    <radG:GridTemplateColumn UniqueName="ip_name" HeaderText="Check">
                        <ItemTemplate><a href='<%# GetEditPage((string)Eval("ip_name")) + "?id=" + Eval("ip_id") + "&sensor=" + _sensorId + "&name=" + HttpUtility.UrlEncode(_sensorName) %>'><%# HttpUtility.HtmlEncode(GetName((string)Eval("ip_name"), (string)Eval("ip_instance"))) %></a></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="ip_host" UniqueName="ip_host" HeaderText="Host" />
                    <radG:GridBoundColumn DataField="ip_unit" UniqueName="ip_unit" HeaderText="Unit" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="LinkButton" Text="Delete" ConfirmText="Delete this check?" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
    </form>
</body>
</html>
