<%@ Page Language="C#" Inherits="Logon" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Sign in</title></head>
<body>
    <form id="form1" runat="server">
        <table>
            <tr>
                <td><asp:Localize ID="Localize2" runat="server" meta:resourcekey="UserLabel" /></td>
                <td><asp:TextBox ID="UserTextbox" runat="server" MaxLength="15" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="UserTextbox" Text="*" /></td>
            </tr>
            <tr>
                <td><asp:Localize ID="Localize3" runat="server" meta:resourcekey="PasswordLabel" /></td>
                <td><asp:TextBox ID="PwdTextbox" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="PwdTextbox" Text="*" /></td>
            </tr>
            <tr>
                <td><asp:Localize ID="Localize1" runat="server" meta:resourcekey="ThemeLabel" /></td>
                <td>
                    <radC:RadComboBox ID="ThemeComboBox" runat="server">
                        <Items>
                            <radC:RadComboBoxItem Text="Blue" Value="BL" />
                            <radC:RadComboBoxItem Text="Grey" Value="GR" />
                            <radC:RadComboBoxItem Text="Orange" Value="OR" />
                        </Items>
                    </radC:RadComboBox>
                </td>
            </tr>
        </table>
        <asp:Button ID="LogonButton" runat="server" meta:resourcekey="LogonButton" OnClick="LogonButton_Click" />
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
    </form>
</body>
</html>
