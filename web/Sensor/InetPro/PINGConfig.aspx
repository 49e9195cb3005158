<%@ Page Language="C#" Inherits="ASP.Sensor_InetPro_PINGConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>PING check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="PING" />
        <table>
            <tr><td>Packet size (bytes)</td><td><asp:TextBox ID="DataSizeTextBox" runat="server" /> <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="DataSizeTextBox" Type="Integer" MinimumValue="0" MaximumValue="65500" Text="0 to 65500" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="PINGConfig" />
    </form>
</body>
</html>
