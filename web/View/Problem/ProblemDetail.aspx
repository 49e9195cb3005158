<%@ Page Language="C#" Inherits="View_Problem_ProblemDetail" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Problem detail</title></head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Label ID="TitleLabel" runat="server" /></h3>
        <table>
            <tr><td>Occurred</td><td><asp:Label ID="OccurTimeLabel" runat="server" /></td></tr>
            <tr><td>State</td><td><asp:Image ID="ReviewImage" runat="server" /> <asp:Label ID="ReviewLabel" runat="server" /> <asp:Label ID="ReviewTimeLabel" runat="server" /></td></tr>
            <tr><td>Device</td><td><asp:Label ID="DeviceLabel" runat="server" /></td></tr>
            <tr><td>Sensor</td><td><asp:Label ID="SensorLabel" runat="server" /></td></tr>
            <tr><td>Item</td><td><asp:Label ID="VarLabel" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:Label ID="DescLabel" runat="server" /></td></tr>
            <tr><td>Rule</td><td><asp:Label ID="RuleNameLabel" runat="server" /></td></tr>
            <tr><td>Rule script</td><td><asp:TextBox ID="RuleScriptTextBox" runat="server" TextMode="MultiLine" ReadOnly="true" Rows="4" Columns="60" /></td></tr>
            <tr><td>Reviewer</td><td><asp:Label ID="ReviewerLabel" runat="server" /></td></tr>
            <tr><td>Comment</td><td><asp:TextBox ID="CommentTextBox" runat="server" TextMode="MultiLine" Rows="3" Columns="60" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="ReviewCheckBox" runat="server" Text="Mark as reviewed" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="Back to list" UseSubmitBehavior="false" OnClientClick="location.href = 'Problems.aspx' + location.search + '&back=true'; return false;" />
        <h4>Actions fired</h4>
        <radG:RadGrid ID="ActionGrid" runat="server" OnNeedDataSource="ActionGrid_NeedDataSource">
            <MasterTableView NoMasterRecordsText="No actions.">
                <Columns>
                    <radG:GridBoundColumn DataField="action_time" HeaderText="Time" />
                    <radG:GridBoundColumn DataField="action_name" HeaderText="Action" />
                    <radG:GridBoundColumn DataField="action_result_msg" HeaderText="Result" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
    </form>
</body>
</html>
