<%@ Page Language="C#" Inherits="Sensor_InetPro_DnsConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>DNS check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="Dns" />
        <table>
            <tr><td>A records</td><td><asp:TextBox ID="ATextBox" runat="server" /> <asp:Button ID="AAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="AAddButton_Click" /> <radG:RadTreeView ID="ATreeView" runat="server" /> <asp:Button ID="ADelButton" runat="server" Text="Delete" CausesValidation="false" OnClick="ADelButton_Click" /></td></tr>
            <tr><td>MX records</td><td><asp:TextBox ID="MxTextBox" runat="server" /> <asp:Button ID="MxAddButton" runat="server" Text="Add" CausesValidation="false" OnClick="MxAddButton_Click" /> <radG:RadTreeView ID="MxTreeView" runat="server" /> <asp:Button ID="MxDelButton" runat="server" Text="Delete" CausesValidation="false" OnClick="MxDelButton_Click" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
    </form>
</body>
</html>
