<%@ Page Language="C#" Inherits="Sensor_InetPro_SMTPConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="CommonConfig" Src="~/Sensor/InetPro/CommonConfig.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>SMTP check</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:CommonConfig ID="CommonConfig1" runat="server" InetpName="SMTP" />
        <table>
            <tr><td></td><td><asp:CheckBox ID="SmtpCheckBox" runat="server" Text="Send a test mail" /></td></tr>
            <tr><td>From</td><td><asp:TextBox ID="SenderTextBox" runat="server" /> <asp:RegularExpressionValidator ID="RegularExpressionValidator1" runat="server" ControlToValidate="SenderTextBox" ValidationExpression="[^@\s]+@[^@\s]+" Text="e-mail address" /></td></tr>
            <tr><td>To</td><td><asp:TextBox ID="ReceiverTextBox" runat="server" /> <asp:RegularExpressionValidator ID="RegularExpressionValidator2" runat="server" ControlToValidate="ReceiverTextBox" ValidationExpression="[^@\s]+@[^@\s]+" Text="e-mail address" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <asp:Button ID="ListButton" runat="server" Text="List" CausesValidation="false" OnClientClick="var q = new URLSearchParams(location.search); location.href = 'MonitoringInfo.aspx?id=' + q.get('sensor') + '&name=' + encodeURIComponent(q.get('name') || ''); return false;" />
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="SMTPConfig" />
    </form>
</body>
</html>
