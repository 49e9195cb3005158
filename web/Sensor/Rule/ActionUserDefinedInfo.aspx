<%@ Page Language="C#" Inherits="Sensor_Rule_ActionUserDefinedInfo" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActionCondition" Src="~/Sensor/Rule/ActionConditionControl.ascx" %>
<html>
<head runat="server"><title>Script action</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="ActionUserDefinedInfo" />
        <table>
            <tr><td>Name</td>
                <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="255" Columns="60" /></td></tr>
            <tr><td>Script</td><td><asp:TextBox ID="ScriptTextBox" runat="server" TextMode="MultiLine" Rows="12" Columns="80" /></td></tr>
        </table>
        <uc:ActionCondition ID="ActionCondition" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <input type="button" value="Actions" onclick="window.location.href = 'Actions.aspx?sid=<%= _sensorId %>&rid=<%= _ruleId %>&sname=<%= HttpUtility.UrlEncode(_sensorName) %>';" />
    </form>
</body>
</html>
