<%@ Page Language="C#" Inherits="Admin_WsUser_UserForm" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>User</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin" />
        <radG:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radG:Tab ID="Tab1" runat="server" Text="User" PageViewID="PageView1" />
            <radG:Tab ID="Tab2" runat="server" Text="Devices" PageViewID="PageView2" />
        </radG:RadTabStrip>
        <radG:RadMultiPage ID="RadMultiPage1" runat="server">
            <radG:PageView ID="PageView1" runat="server">
                <table>
                    <tr><td>Account</td><td><asp:TextBox ID="TextBoxAccount" runat="server" MaxLength="15" /></td></tr>
                    <tr><td>Name</td><td><asp:TextBox ID="TextBoxName" runat="server" MaxLength="50" /></td></tr>
                    <tr><td>Password</td><td><asp:TextBox ID="TextBoxPwd" runat="server" TextMode="Password" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TextBoxPwd" Text="*" />
                        <asp:Label ID="PasswdLabel" runat="server" Text="(leave empty to keep the password)" /></td></tr>
                    <tr><td>Role</td><td><radG:RadComboBox ID="RadComboBoxRole" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RadComboBoxRole_SelectedIndexChanged" /></td></tr>
                    <tr><td>Monitors</td><td><radG:RadComboBox ID="RadComboBoxUserType" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RadComboBoxUserType_SelectedIndexChanged" /></td></tr>
                </table>
            </radG:PageView>
            <radG:PageView ID="PageView2" runat="server">
                <table>
                    <tr>
                        <td><radG:RadTreeView ID="RadTreeViewDevice" runat="server" CheckBoxes="true" ImagesBaseDir="~/Images/DeviceTree/" Height="300px" /></td>
                        <td><asp:Button ID="DeviceAddButton" runat="server" Text="Add &gt;" CausesValidation="false" OnClick="DeviceAddButton_Click" /><br />
                            <asp:Button ID="DeviceDelButton" runat="server" Text="&lt; Remove" CausesValidation="false" OnClick="DeviceDelButton_Click" /></td>
                        <td><radG:RadTreeView ID="ListBoxDevice" runat="server" ImagesBaseDir="~/Images/DeviceTree/" Height="300px" /></td>
                    </tr>
                </table>
            </radG:PageView>
        </radG:RadMultiPage>
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" Text="The user licence allows no more users. Register a user licence key." /><br />
        <asp:Button ID="OkButton" runat="server" Text="OK" OnClick="OkButton_Click" />
        <asp:Button ID="CancelButton" runat="server" Text="Cancel" CausesValidation="false" OnClick="CancelButton_Click" />
    </form>
</body>
</html>
