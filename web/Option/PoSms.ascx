<%@ Control Language="C#" Inherits="Option_PoSms" %>
<h3><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/sms_32.gif" /> <asp:Localize ID="Localize12" runat="server" Text="SMS" /></h3>
<p><asp:Localize ID="Localize1" runat="server" Text="The SMS account the monitoring service sends SMS alerts through." /></p>
<table>
    <tr><td><asp:Localize ID="Localize3" runat="server" Text="Account" /></td><td><asp:TextBox ID="SmsAccount" runat="server" MaxLength="200" /></td></tr>
    <tr><td><asp:Localize ID="Localize4" runat="server" Text="Sender name" /></td><td><asp:TextBox ID="SenderName" runat="server" MaxLength="200" /></td></tr>
    <tr><td><asp:Localize ID="Localize5" runat="server" Text="Sender phone" /></td><td><asp:TextBox ID="SenderPhone1" runat="server" Columns="5" MaxLength="200" />
        - <asp:TextBox ID="SenderPhone2" runat="server" Columns="5" MaxLength="200" /> - <asp:TextBox ID="SenderPhone3" runat="server" Columns="5" MaxLength="200" /></td></tr>
</table>
<asp:Button ID="Apply" runat="server" Text="Apply" OnClick="Apply_Click" ValidationGroup="PoSms" />
