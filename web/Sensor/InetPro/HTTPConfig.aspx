<%@ Page Language="C#" Inherits="Sensor_InetPro_HTTPConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>HTTP check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="HTTP" />
        <table>
            <tr><td>URL</td><td><asp:TextBox ID="UrlTextBox" runat="server" Width="300px" /></td></tr>
            <tr><td>Port</td><td><asp:TextBox ID="PortTextBox" runat="server" /> <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="PortTextBox" Type="Integer" MinimumValue="1" MaximumValue="65535" Text="1 to 65535" /></td></tr>
            <tr><td>User</td><td><asp:TextBox ID="UserTextBox" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="PwdTextBox" runat="server" TextMode="Password" /> <asp:Label ID="PwdLabel" runat="server" Text="(a password is set; leave empty to keep it)" /></td></tr>
            <tr><td>Cookie (name=value)</td><td><asp:TextBox ID="CookieTextBox" runat="server" /> <asp:Button ID="AddCookieButton" runat="server" Text="Add" CausesValidation="false" OnClick="AddCookieButton_Click" /></td></tr>
            <tr><td>Cookies</td><td><radG:RadTreeView ID="CookieTree" runat="server" /> <asp:Button ID="DelCookieButton" runat="server" Text="Delete" CausesValidation="false" OnClick="DelCookieButton_Click" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="ConsistCheckBox" runat="server" Text="Content must stay the same" /></td></tr>
            <tr><td><asp:CheckBox ID="ReCheckBox" runat="server" Text="Regular expression" /></td><td><asp:TextBox ID="ReTextBox" runat="server" /> <asp:RadioButtonList ID="ReContainList" runat="server" RepeatDirection="Horizontal"><asp:ListItem Text="must match" Value="yes" Selected="True" /><asp:ListItem Text="must not match" Value="no" /></asp:RadioButtonList> <asp:CheckBox ID="CaseCheckBox" runat="server" Text="Case sensitive" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="HTTPConfig" />
    </form>
</body>
</html>
