<%@ Page Language="C#" Inherits="Admin_Option_AlertForm" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Alert group</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin" />
        <h2><asp:Image ID="AlertImage" runat="server" /> <asp:Label ID="SubTitleLabel" runat="server" /></h2>
        <p><asp:Label ID="DescLabel" runat="server" /></p>
        <table>
            <tr><td>Name</td><td><asp:TextBox ID="TextBoxName" runat="server" MaxLength="64" />
                <asp:RequiredFieldValidator ID="NameValidator" runat="server" ControlToValidate="TextBoxName" Text="*" ValidationGroup="Alert" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="TextBoxDesc" runat="server" MaxLength="255" Columns="50" /></td></tr>
            <tr><td>Recipients</td>
                <td><radG:RadComboBox ID="RecvComboBox" runat="server" AllowCustomText="true" Width="250px" />
                    <asp:Button ID="AddButton" runat="server" Text="Add" OnClick="AddButton_Click" />
                    <asp:Button ID="DelButton" runat="server" Text="Remove" OnClick="DelButton_Click" /><br />
                    <radG:RadTreeView ID="RecvList" runat="server" Height="150px" /></td></tr>
        </table>
        <asp:Button ID="OkButton" runat="server" Text="OK" OnClick="OkButton_Click" ValidationGroup="Alert" />
        <input type="button" value="Cancel" onclick="location.href='AlertList.aspx'" />
    </form>
</body>
</html>
