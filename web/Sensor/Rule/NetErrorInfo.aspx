<%@ Page Language="C#" Inherits="Sensor_Rule_NetErrorInfo" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<html>
<head runat="server"><title>Network error rule</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <p>The rule finds a problem when the device cannot be reached over the network.</p>
        <table>
            <tr><td>Name</td>
                <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Apply this rule" Checked="true" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <input type="button" value="Rules" onclick="window.location.href = 'ProblemAnalysis.aspx?id=<%= _sensorId %>&name=<%= HttpUtility.UrlEncode(_sensorName) %>';" />
    </form>
</body>
</html>
