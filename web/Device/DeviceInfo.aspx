<%@ Page Language="C#" Inherits="Device_DeviceInfo" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="radT" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server">
    <title>Device</title>
    <script type="text/javascript">
        // Tells the device tree (frame LeftPane of the main frame) what changed.
        function TreeAjax(arg) { try { parent.frames['LeftPane'].Ajax(arg); } catch (e) { } }
        function PostProcessForCreate(parentId) { TreeAjax('RefreshFolderWithChild|' + parentId); }
        function PostProcessForUpdate(nameChanged, deviceId) { if (nameChanged) TreeAjax('RefreshDevice|' + deviceId); }
    </script>
</head>
<body onload="<%= _onloadFunction %>">
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Label ID="TitleLabel" runat="server" /></h3>
        <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
        <radT:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radT:Tab ID="Tab1" runat="server" Text="General" PageViewID="PageView1" />
            <radT:Tab ID="Tab2" runat="server" Text="WMI" PageViewID="PageView2" />
            <radT:Tab ID="Tab3" runat="server" Text="SNMP" PageViewID="PageView3" />
        </radT:RadTabStrip>
        <radT:RadMultiPage ID="RadMultiPage1" runat="server">
            <radT:PageView ID="PageView1" runat="server">
                <table>
                    <tr><td>Host name or IP address</td><td><asp:TextBox ID="HostTextBox" runat="server" MaxLength="128" />
                        <asp:RequiredFieldValidator ID="HostValidator" runat="server" ControlToValidate="HostTextBox" Text="*" /></td></tr>
                    <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                        <asp:RequiredFieldValidator ID="NameValidator" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
                    <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="128" /></td></tr>
                </table>
            </radT:PageView>
            <radT:PageView ID="PageView2" runat="server">
                <table>
                    <tr><td>Authority</td><td><asp:TextBox ID="WmiAuthorityTextBox" runat="server" /></td></tr>
                    <tr><td>User</td><td><asp:TextBox ID="WmiUserTextBox" runat="server" /></td></tr>
                    <tr><td>Password</td><td><asp:TextBox ID="WmiPwdTextBox1" runat="server" TextMode="Password" />
                        <asp:Label ID="PwdLabel" runat="server" Text="(left empty, the stored password is kept)" /></td></tr>
                    <tr><td>Authentication level</td><td>
                        <asp:DropDownList ID="AuthComboBox" runat="server">
                            <asp:ListItem Value="0" Text="Default" />
                            <asp:ListItem Value="1" Text="None" />
                            <asp:ListItem Value="2" Text="Connect" />
                            <asp:ListItem Value="3" Text="Call" />
                            <asp:ListItem Value="4" Text="Packet" />
                            <asp:ListItem Value="5" Text="Packet integrity" />
                            <asp:ListItem Value="6" Text="Packet privacy" />
                        </asp:DropDownList></td></tr>
                    <tr><td>Impersonation level</td><td>
                        <asp:DropDownList ID="ImperComboBox" runat="server">
                            <asp:ListItem Value="0" Text="Default" />
                            <asp:ListItem Value="1" Text="Anonymous" />
                            <asp:ListItem Value="2" Text="Identify" />
                            <asp:ListItem Value="3" Text="Impersonate" />
                            <asp:ListItem Value="4" Text="Delegate" />
                        </asp:DropDownList></td></tr>
                </table>
                <asp:Button ID="WmiTestButton" runat="server" Text="Test WMI connection" OnClick="WmiTest_Click" CausesValidation="false" />
                <asp:Label ID="LabelWMIStatus" runat="server" />
            </radT:PageView>
            <radT:PageView ID="PageView3" runat="server">
                <table>
                    <tr><td>Read community</td><td><asp:TextBox ID="SnmpReadCmtTextBox" runat="server" /></td></tr>
                    <tr><td>Write community</td><td><asp:TextBox ID="SnmpWriteCmtTextBox" runat="server" /></td></tr>
                    <tr><td>Version</td><td>
                        <asp:DropDownList ID="SnmpVerComboBox" runat="server">
                            <asp:ListItem Value="1" Text="v1" />
                            <asp:ListItem Value="2" Text="v2c" />
                        </asp:DropDownList></td></tr>
                    <tr><td>Timeout (seconds)</td><td><asp:TextBox ID="SnmpTimeoutTextBox" runat="server" />
                        <asp:RangeValidator ID="TimeoutValidator" runat="server" ControlToValidate="SnmpTimeoutTextBox" Type="Integer" MinimumValue="1" MaximumValue="60" Text="*" /></td></tr>
                    <tr><td>Retries</td><td><asp:TextBox ID="SnmpRetryTextBox" runat="server" />
                        <asp:RangeValidator ID="RetryValidator" runat="server" ControlToValidate="SnmpRetryTextBox" Type="Integer" MinimumValue="0" MaximumValue="10" Text="*" /></td></tr>
                    <tr><td>Port</td><td><asp:TextBox ID="SnmpPortTextBox" runat="server" />
                        <asp:RangeValidator ID="PortValidator" runat="server" ControlToValidate="SnmpPortTextBox" Type="Integer" MinimumValue="1" MaximumValue="65535" Text="*" /></td></tr>
                </table>
                <asp:Button ID="SnmpTestButton" runat="server" Text="Test SNMP connection" OnClick="SnmpTest_Click" CausesValidation="false" />
                <asp:Label ID="LabelSNMPStatus" runat="server" />
            </radT:PageView>
        </radT:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
