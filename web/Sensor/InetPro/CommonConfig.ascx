<%@ Control Language="C#" Inherits="Sensor_InetPro_CommonConfig" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<table>
    <tr>
        <td>Name</td>
        <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="30" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="NameTextBox" Text="*" /></td>
    </tr>
    <tr>
        <td>Host</td>
        <td><asp:TextBox ID="IpTextBox" runat="server" MaxLength="128" />
            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="IpTextBox" Text="*" /></td>
    </tr>
    <tr>
        <td>Scale</td>
        <td><radG:RadComboBox ID="ScaleComboBox" runat="server" /></td>
    </tr>
    <tr>
        <td>Unit</td>
        <td><asp:Label ID="UnitLabel" runat="server" /></td>
    </tr>
</table>
