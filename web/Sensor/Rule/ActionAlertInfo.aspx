<%@ Page Language="C#" Inherits="Sensor_Rule_ActionAlertInfo" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActionCondition" Src="~/Sensor/Rule/ActionConditionControl.ascx" %>
<html>
<head runat="server"><title>Alert action</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <table>
            <tr><td>Recipients</td><td><radC:RadComboBox ID="ReceiverComboBox" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="255" Columns="60" /></td></tr>
        </table>
        <uc:ActionCondition ID="ActionCondition" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <input type="button" value="Actions" onclick="window.location.href = 'Actions.aspx?sid=<%= _sensorId %>&rid=<%= _ruleId %>&sname=<%= HttpUtility.UrlEncode(_sensorName) %>';" />
    </form>
</body>
</html>
