<%@ Page Language="C#" Inherits="Sensor_SensorInfo" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<%@ Register TagPrefix="radT" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server">
    <title>Sensor</title>
    <script type="text/javascript">
        // Tells the device tree (frame LeftPane of the main frame) that the sensor's name or monitoring flag changed.
        function TreeAjax(arg) { try { parent.frames['LeftPane'].Ajax(arg); } catch (e) { } }
        function PostProcessForUpdate(changed, sensorId) { if (changed) TreeAjax('RefreshSensor|' + sensorId); }
    </script>
</head>
<body onload="<%= _onloadFunction %>">
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Image ID="SensorImage" runat="server" /> <asp:Localize ID="Localize1" runat="server" />
            <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="SensorInfo" /></h3>
        <radT:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radT:Tab ID="Tab1" runat="server" Text="General" PageViewID="PageView1" />
            <radT:Tab ID="Tab2" runat="server" Text="Schedule" PageViewID="PageView2" />
            <radT:Tab ID="Tab3" runat="server" Text="SNMP" PageViewID="PageView3" />
        </radT:RadTabStrip>
        <radT:RadMultiPage ID="RadMultiPage1" runat="server">
            <radT:PageView ID="PageView1" runat="server">
                <table>
                    <tr><td>Name</td><td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
                    <tr><td>Description</td><td><asp:TextBox ID="DescTextBox" runat="server" MaxLength="128" /></td></tr>
                    <tr><td>Interval (seconds)</td><td><asp:TextBox ID="IntervalTextBox" runat="server" />
                        <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="IntervalTextBox" Text="*" />
                        <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="IntervalTextBox" Type="Integer" MinimumValue="1" MaximumValue="86400" Text="*" /></td></tr>
                    <tr><td>Monitoring</td><td><asp:CheckBox ID="MonitoringCheckBox" runat="server" Text="On" /></td></tr>
                </table>
                <asp:Label ID="LicenseErrorLabel" runat="server" ForeColor="Red" Visible="false"
                    Text="The sensor licence does not cover this sensor: its settings cannot be saved." />
            </radT:PageView>
            <radT:PageView ID="PageView2" runat="server">
                <radT:RadAjaxPanel ID="RadAjaxPanel1" runat="server">
                    <p>Days</p>
                    <asp:RadioButtonList ID="WeekButtonList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="WeekButtonList_SelectedIndexChanged">
                        <asp:ListItem Value="1" Text="Every day" />
                        <asp:ListItem Value="2" Text="Selected days" />
                    </asp:RadioButtonList>
                    <asp:CheckBoxList ID="WeekCheckBoxList" runat="server" RepeatDirection="Horizontal" />
                    <p>Hours</p>
                    <asp:RadioButtonList ID="TimeButtonList" runat="server" AutoPostBack="true" OnSelectedIndexChanged="TimeButtonList_SelectedIndexChanged">
                        <asp:ListItem Value="1" Text="All day" />
                        <asp:ListItem Value="2" Text="Selected hours" />
                    </asp:RadioButtonList>
                    <asp:CheckBoxList ID="TimeFlagCheckBoxList" runat="server" RepeatDirection="Horizontal" RepeatColumns="12" />
                </radT:RadAjaxPanel>
            </radT:PageView>
            <radT:PageView ID="PageView3" runat="server">
                <radT:RadAjaxPanel ID="RadAjaxPanel2" runat="server">
                    <asp:CheckBox ID="DeviceSnmpCheckBox" runat="server" Text="Use the device's SNMP settings" AutoPostBack="true" OnCheckedChanged="DeviceSnmpCheckBox_CheckedChanged" />
                    <asp:Panel ID="SnmpOptionPanel" runat="server">
                        <table>
                            <tr><td>Read community</td><td><asp:TextBox ID="SnmpReadCmtTextBox" runat="server" /></td></tr>
                            <tr><td>Write community</td><td><asp:TextBox ID="SnmpWriteCmtTextBox" runat="server" /></td></tr>
                            <tr><td>Port</td><td><asp:TextBox ID="SnmpPortTextBox" runat="server" />
                                <asp:RequiredFieldValidator ID="RequiredFieldValidator3" runat="server" ControlToValidate="SnmpPortTextBox" Text="*" />
                                <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="SnmpPortTextBox" Type="Integer" MinimumValue="1" MaximumValue="65535" Text="*" /></td></tr>
                            <tr><td>Version</td><td>
                                <radT:RadComboBox ID="SnmpVerComboBox" runat="server">
                                    <Items>
                                        <radT:RadComboBoxItem Text="v1" Value="1" />
                                        <radT:RadComboBoxItem Text="v2c" Value="2" />
                                    </Items>
                                </radT:RadComboBox></td></tr>
                            <tr><td>Timeout (seconds)</td><td><asp:TextBox ID="SnmpTimeoutTextBox" runat="server" />
                                <asp:RequiredFieldValidator ID="RequiredFieldValidator4" runat="server" ControlToValidate="SnmpTimeoutTextBox" Text="*" />
                                <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="SnmpTimeoutTextBox" Type="Integer" MinimumValue="1" MaximumValue="60" Text="*" /></td></tr>
                            <tr><td>Retries</td><td><asp:TextBox ID="SnmpRetryTextBox" runat="server" />
                                <asp:RequiredFieldValidator ID="RequiredFieldValidator5" runat="server" ControlToValidate="SnmpRetryTextBox" Text="*" />
                                <asp:RangeValidator ID="RangeValidator4" runat="server" ControlToValidate="SnmpRetryTextBox" Type="Integer" MinimumValue="0" MaximumValue="10" Text="*" /></td></tr>
                        </table>
                    </asp:Panel>
                </radT:RadAjaxPanel>
            </radT:PageView>
        </radT:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
