<%@ Page Language="C#" Inherits="Sensor_InetPro_FTPConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>FTP check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="FTP" />
        <table>
            <tr><td>Site</td><td><asp:TextBox ID="SiteTextBox" runat="server" /></td></tr>
            <tr><td>Port</td><td><asp:TextBox ID="PortTextBox" runat="server" /></td></tr>
            <tr><td>User</td><td><asp:TextBox ID="UserTextBox" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="PwdTextBox" runat="server" TextMode="Password" /> <asp:Label ID="PwdLabel" runat="server" Text="(a password is set; leave empty to keep it)" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
    </form>
</body>
</html>
