<%@ Page Language="C#" Inherits="View_Problem_Problems" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<html>
<head runat="server"><title>Problems</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Label ID="TitleLabel" runat="server" /></h3>
        <table>
            <tr>
                <td>Device</td>
                <td><radG:RadComboBox ID="DeviceComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DeviceComboBox_SelectedIndexChanged" /></td>
                <td>Sensor</td>
                <td><radG:RadComboBox ID="SensorComboBox" runat="server" /></td>
                <td>Review state</td>
                <td>
                    <radG:RadComboBox ID="ReadStatusComboBox" runat="server">
                        <Items>
                            <radG:RadComboBoxItem Text="(All)" Value="all" />
                            <radG:RadComboBoxItem Text="Reviewed" Value="reviewed" />
                            <radG:RadComboBoxItem Text="Not reviewed" Value="notreviewed" />
                        </Items>
                    </radG:RadComboBox>
                </td>
            </tr>
            <tr>
                <td>Recent days</td>
                <td><asp:TextBox ID="RecentDayTextBox" runat="server" Columns="4" /></td>
                <td>Description</td>
                <td><asp:TextBox ID="DescTextBox" runat="server" /></td>
                <td>Rows per page</td>
                <td><asp:TextBox ID="PageTextBox" runat="server" Columns="4" /></td>
            </tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="CheckButton" runat="server" Text="Mark checked as reviewed" OnClick="CheckButton_Click" />
        <asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" />
        <radG:RadGrid ID="ProblemGrid" runat="server" AllowPaging="true" PageSize="20" OnNeedDataSource="ProblemGrid_NeedDataSource">
            <MasterTableView DataKeyNames="problem_id" NoMasterRecordsText="No problems.">
                <Columns>
                    <radG:GridTemplateColumn UniqueName="check" HeaderText="">
                        <ItemTemplate><input type="checkbox" name="userchk" value='<%# Eval("problem_id") + "|" + Eval("reviewed") %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridTemplateColumn UniqueName="reviewed" HeaderText="Reviewed">
                        <ItemTemplate><asp:Image ID="ReviewImage" runat="server" ImageUrl='<%# "~/Images/View/Problem/" + GetReviewImage((int)Eval("reviewed")) %>' AlternateText='<%# (int)Eval("reviewed") == 1 ? "reviewed" : "not reviewed" %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="occur_time" HeaderText="Time" />
                    <radG:GridBoundColumn DataField="device_name" HeaderText="Device" />
                    <radG:GridTemplateColumn UniqueName="sensor_name" HeaderText="Sensor">
                        <ItemTemplate><asp:Image ID="SensorImage" runat="server" ImageUrl='<%# "~/Images/Sensor/" + GetSensorImage((string)Eval("ui_plugin_name")) %>' /> <asp:Literal ID="SensorName" runat="server" Mode="Encode" Text='<%# Eval("sensor_name") %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="problem_var" HeaderText="Item" />
                    <radG:GridTemplateColumn UniqueName="problem_desc" HeaderText="Description">
                        <ItemTemplate><asp:HyperLink ID="DetailLink" runat="server" NavigateUrl='<%# "ProblemDetail.aspx?type=" + Server.UrlEncode(_type) + "&id=" + _id + "&pid=" + Eval("problem_id") + "&pidx=" + ProblemGrid.CurrentPageIndex %>' Text='<%# Server.HtmlEncode((string)Eval("problem_desc")) %>' /></ItemTemplate>
                    </radG:GridTemplateColumn>
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
    </form>
</body>
</html>
