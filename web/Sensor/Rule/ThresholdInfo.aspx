<%@ Page Language="C#" Inherits="Sensor_Rule_ThresholdInfo" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectCounter" Src="~/Common/SelectCounterControl.ascx" %>
<html>
<head runat="server"><title>Threshold rule</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <table>
            <tr><td>Name</td>
                <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Apply this rule" Checked="true" /></td></tr>
            <tr><td>Counter</td><td><uc:SelectCounter ID="CounterTree" runat="server" /></td></tr>
            <tr><td>Condition</td>
                <td><radC:RadComboBox ID="PropertyComboBox" runat="server">
                        <Items><radC:RadComboBoxItem Text="Value" Value="Value" /></Items>
                    </radC:RadComboBox>
                    <radC:RadComboBox ID="CompareComboBox" runat="server">
                        <Items>
                            <radC:RadComboBoxItem Text="&gt;" Value="&gt;" />
                            <radC:RadComboBoxItem Text="&gt;=" Value="&gt;=" />
                            <radC:RadComboBoxItem Text="&lt;" Value="&lt;" />
                            <radC:RadComboBoxItem Text="&lt;=" Value="&lt;=" />
                            <radC:RadComboBoxItem Text="=" Value="=" />
                            <radC:RadComboBoxItem Text="&lt;&gt;" Value="&lt;&gt;" />
                        </Items>
                    </radC:RadComboBox>
                    <asp:TextBox ID="ThresholdTextBox" runat="server" Columns="10" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator2" runat="server" ControlToValidate="ThresholdTextBox" Text="*" />
                    <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="ThresholdTextBox" Operator="DataTypeCheck" Type="Double" Text="A number" /></td></tr>
        </table>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <input type="button" value="Rules" onclick="window.location.href = 'ProblemAnalysis.aspx?id=<%= _sensorId %>&name=<%= HttpUtility.UrlEncode(_sensorName) %>';" />
    </form>
</body>
</html>
