<%@ Page Language="C#" Inherits="Sensor_InetPro_DBMSConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>Database check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="DBMS" />
        <table>
            <tr><td>ODBC connection string</td><td><asp:TextBox ID="ConnStrTextBox" runat="server" Width="300px" /></td></tr>
            <tr><td><asp:CheckBox ID="SqlCheckBox" runat="server" Text="Run query" /></td><td><asp:TextBox ID="SqlTextBox" runat="server" Width="300px" /></td></tr>
            <tr><td>Expected value</td><td><asp:TextBox ID="CompareTextBox" runat="server" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
    </form>
</body>
</html>
