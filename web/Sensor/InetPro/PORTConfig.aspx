<%@ Page Language="C#" Inherits="Sensor_InetPro_PORTConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>TCP port check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="PORT" />
        <table>
            <tr><td>Port</td><td><asp:TextBox ID="PortTextBox" runat="server" /> <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="PortTextBox" Type="Integer" MinimumValue="1" MaximumValue="65535" Text="1 to 65535" /></td></tr>
            <tr><td>End of line</td><td><asp:TextBox ID="EolTextBox" runat="server" /></td></tr>
            <tr><td><asp:CheckBox ID="GreetingCheckBox" runat="server" Text="Expect greeting" /></td><td><asp:TextBox ID="GreetingTextBox" runat="server" /></td></tr>
            <tr><td><asp:CheckBox ID="SendCmdCheckbox" runat="server" Text="Send request" /></td><td><asp:TextBox ID="CmdTextBox" runat="server" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="PORTConfig" />
    </form>
</body>
</html>
