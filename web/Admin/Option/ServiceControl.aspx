<%@ Page Language="C#" Inherits="Admin_Option_ServiceControl" %>
<html>
<head runat="server"><title>Service control</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Monitoring service (ServerObserverSVC)</h2>
        <table>
            <tr><td>Server (domain\server)</td><td><asp:TextBox ID="TextBoxServer" runat="server" /></td></tr>
            <tr><td>Account</td><td><asp:TextBox ID="TextBoxAccount" runat="server" /></td></tr>
            <tr><td>Password</td><td><asp:TextBox ID="TextBoxPwd" runat="server" TextMode="Password" /></td></tr>
        </table>
        <asp:Button ID="StatusButton" runat="server" Text="Status" OnClick="StatusButton_Click" />
        <asp:Button ID="StartButton" runat="server" Text="Start" OnClick="StartButton_Click" />
        <asp:Button ID="StopButton" runat="server" Text="Stop" OnClick="StopButton_Click" />
        <p>Status: <asp:Label ID="LabelStatus" runat="server" /></p>
    </form>
</body>
</html>
