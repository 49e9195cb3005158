<%@ Page Language="C#" Inherits="Admin_WsUser_ChangePwd" %>
<html>
<head runat="server"><title>Change password</title>
<script type="text/javascript">
function PostProcessForUpdate() { document.getElementById('Done').style.display = ''; }
</script>
</head>
<body onload="<%= _onloadFunction %>">
    <form id="form1" runat="server">
        <h2><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/Admin/user_32.gif" /> <asp:Localize ID="Localize4" runat="server" Text="Change password" /></h2>
        <p><asp:Localize ID="Localize1" runat="server" Text="Type your new password twice." /></p>
        <table>
            <tr><td><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/key.gif" /> <asp:Localize ID="Localize6" runat="server" Text="New password" /></td>
                <td><asp:TextBox ID="TextBoxPwd" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TextBoxPwd" Text="*" /></td></tr>
            <tr><td><asp:Localize ID="Localize2" runat="server" Text="Confirm" /></td>
                <td><asp:TextBox ID="TextBoxPwdConfirm" runat="server" TextMode="Password" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="TextBoxPwdConfirm" Text="*" />
                    <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="TextBoxPwdConfirm" ControlToCompare="TextBoxPwd" Text="The passwords differ." /></td></tr>
        </table>
        <asp:Button ID="OkButton" runat="server" Text="OK" OnClick="OkButton_Click" />
        <span id="Done" style="display:none"><asp:Localize ID="Localize3" runat="server" Text="Your password has been changed." /></span>
    </form>
</body>
</html>
