<%@ Page Language="C#" Inherits="View_ActionLog_ActionLogs" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Action log</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Label ID="LabelTitle" runat="server" /></h3>
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="ActionLogs" />
        <table>
            <tr>
                <td>Device</td>
                <td><radG:RadComboBox ID="DeviceComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DeviceComboBox_SelectedIndexChanged" /></td>
                <td>Sensor</td>
                <td><radG:RadComboBox ID="SensorComboBox" runat="server" /></td>
            </tr>
            <tr>
                <td>Recent days</td>
                <td><asp:TextBox ID="RecentDayTextBox" runat="server" Columns="4" Text="7" /></td>
                <td>Result</td>
                <td><asp:TextBox ID="DescTextBox" runat="server" /></td>
                <td>Rows per page</td>
                <td><asp:TextBox ID="PageTextBox" runat="server" Columns="4" Text="20" /></td>
            </tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <radG:RadGrid ID="RadGrid1" runat="server" AllowPaging="true" PageSize="20" OnNeedDataSource="ItemGrid_NeedDataSource">
            <MasterTableView DataKeyNames="al_id" NoMasterRecordsText="No actions.">
                <Columns>
                    <radG:GridTemplateColumn UniqueName="action_status" HeaderText="Status">
                        <ItemTemplate><asp:Image ID="LogImage" runat="server" ImageUrl='<%# "~/Images/View/ActionLog/" + GetLogImage((int)Eval("action_status")) %>' AlternateText='<%# (int)Eval("action_status") == 1 ? "ok" : "failed" %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="action_time" HeaderText="Time" />
                    <radG:GridBoundColumn DataField="device_name" HeaderText="Device" />
                    <radG:GridTemplateColumn UniqueName="sensor_name" HeaderText="Sensor">
                        <ItemTemplate><asp:Image ID="SensorImage" runat="server" ImageUrl='<%# "~/Images/Sensor/" + GetSensorImage((string)Eval("ui_plugin_name")) %>' /> <asp:Literal ID="SensorName" runat="server" Mode="Encode" Text='<%# Eval("sensor_name") %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="action_name" HeaderText="Action" />
                    <radG:GridBoundColumn DataField="action_result_msg" HeaderText="Result" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
    </form>
</body>
</html>
