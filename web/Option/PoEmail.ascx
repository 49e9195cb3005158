<%@ Control Language="C#" Inherits="Option_PoEmail" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<h3><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/email_32.gif" /> <asp:Localize ID="Localize12" runat="server" Text="E-mail" /></h3>
<p><asp:Localize ID="Localize1" runat="server" Text="The mail server the monitoring service sends e-mail alerts through." /> <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="PoEmail" /></p>
<table>
    <tr><td colspan="2"><b><asp:Localize ID="Localize2" runat="server" Text="SMTP server" /></b></td></tr>
    <tr><td><asp:Localize ID="Localize3" runat="server" Text="Server" /></td><td><asp:TextBox ID="MailServer" runat="server" MaxLength="200" />
        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="MailServer" Text="*" ValidationGroup="PoEmail" /></td></tr>
    <tr><td><asp:Localize ID="Localize4" runat="server" Text="Account" /></td><td><asp:TextBox ID="MailAccount" runat="server" MaxLength="200" /></td></tr>
    <tr><td><asp:Localize ID="Localize5" runat="server" Text="Password" /></td><td><asp:TextBox ID="MailPassword" runat="server" TextMode="Password" /></td></tr>
    <tr><td colspan="2"><b><asp:Localize ID="Localize9" runat="server" Text="Sender" /></b></td></tr>
    <tr><td><asp:Localize ID="Localize10" runat="server" Text="Name" /></td><td><asp:TextBox ID="SenderName" runat="server" MaxLength="200" /></td></tr>
    <tr><td><asp:Localize ID="Localize11" runat="server" Text="E-mail address" /></td><td><asp:TextBox ID="SenderEmail" runat="server" MaxLength="200" /></td></tr>
    <tr><td colspan="2"><b><asp:Localize ID="Localize6" runat="server" Text="Message" /></b></td></tr>
    <tr><td><asp:Localize ID="Localize7" runat="server" Text="Character set" /></td><td><radG:RadComboBox ID="EncodingList" runat="server" /></td></tr>
    <tr><td><asp:Localize ID="Localize8" runat="server" Text="Subject" /></td><td><asp:TextBox ID="Subject" runat="server" MaxLength="200" /></td></tr>
</table>
<asp:Button ID="Apply" runat="server" Text="Apply" OnClick="Apply_Click" ValidationGroup="PoEmail" />
