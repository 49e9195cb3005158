<%@ Page Language="C#" Inherits="View_Event_Events" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Events</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Label ID="LabelTitle" runat="server" /></h3>
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="Events" />
        <table>
            <tr>
                <td>Device</td>
                <td><radG:RadComboBox ID="DeviceComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DeviceComboBox_SelectedIndexChanged" /></td>
                <td>Sensor</td>
                <td><radG:RadComboBox ID="SensorComboBox" runat="server" /></td>
                <td>Log</td>
                <td><radG:RadComboBox ID="LogComboBox" runat="server" /></td>
                <td>Type</td>
                <td><radG:RadComboBox ID="TypeComboBox" runat="server" /></td>
            </tr>
            <tr>
                <td>Recent days</td>
                <td><asp:TextBox ID="RecentDayTextBox" runat="server" Columns="4" Text="7" /></td>
                <td>Description</td>
                <td><asp:TextBox ID="DescTextBox" runat="server" /></td>
                <td>Rows per page</td>
                <td><asp:TextBox ID="PageTextBox" runat="server" Columns="4" Text="20" /></td>
            </tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <radG:RadGrid ID="EventGrid" runat="server" AllowPaging="true" PageSize="20" OnNeedDataSource="EventGrid_NeedDataSource">
            <MasterTableView DataKeyNames="evtv_id" NoMasterRecordsText="No events.">
                <Columns>
                    <radG:GridTemplateColumn UniqueName="event_type" HeaderText="Type">
                        <ItemTemplate><asp:Image ID="TypeImage" runat="server" ImageUrl='<%# "~/Images/View/Event/" + GetEventImage((int)Eval("event_type")) %>' /> <asp:Literal ID="TypeName" runat="server" Text='<%# GetEventType((int)Eval("event_type")) %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="event_datetime" HeaderText="Time" />
                    <radG:GridBoundColumn DataField="device_name" HeaderText="Device" />
                    <radG:GridBoundColumn DataField="sensor_name" HeaderText="Sensor" />
                    <radG:GridBoundColumn DataField="evt_logfile" HeaderText="Log" />
                    <radG:GridBoundColumn DataField="event_source" HeaderText="Source" />
                    <radG:GridTemplateColumn UniqueName="event_category" HeaderText="Category">
                        <ItemTemplate><asp:Literal ID="Category" runat="server" Mode="Encode" Text='<%# GetCategory((string)Eval("event_category")) %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridTemplateColumn UniqueName="event_user" HeaderText="User">
                        <ItemTemplate><asp:Literal ID="User" runat="server" Mode="Encode" Text='<%# GetUser((string)Eval("event_user")) %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridTemplateColumn UniqueName="event_desc" HeaderText="Description">
                        <ItemTemplate><asp:HyperLink ID="DetailLink" runat="server" NavigateUrl='<%# "EventDetail.aspx?type=" + Server.UrlEncode(_type) + "&id=" + _id + "&evtvid=" + Eval("evtv_id") + "&page=" + EventGrid.CurrentPageIndex %>' Text='<%# Server.HtmlEncode((string)Eval("event_desc")) %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
    </form>
</body>
</html>
