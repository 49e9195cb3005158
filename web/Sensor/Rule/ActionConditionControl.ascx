<%@ Control Language="C#" Inherits="Sensor_Rule_ActionConditionControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<fieldset>
    <legend>When the action fires</legend>
    <asp:RadioButton ID="Radio1" runat="server" GroupName="Condition" Text="Every time the rule finds a problem" /><br />
    <asp:RadioButton ID="Radio2" runat="server" GroupName="Condition" Text="When the rule finds" />
    <asp:TextBox ID="RecentFailTextBox" runat="server" Text="3" Columns="3" />
    problems in the last
    <asp:TextBox ID="RecentResultTextBox" runat="server" Text="5" Columns="3" />
    results
    <asp:RangeValidator ID="RangeValidator2" runat="server" ControlToValidate="RecentFailTextBox" Type="Integer" MinimumValue="1" MaximumValue="100" Text="1-100" />
    <asp:RangeValidator ID="RangeValidator3" runat="server" ControlToValidate="RecentResultTextBox" Type="Integer" MinimumValue="1" MaximumValue="100" Text="1-100" />
    <asp:CompareValidator ID="CompareValidator1" runat="server" ControlToValidate="RecentFailTextBox" ControlToCompare="RecentResultTextBox" Operator="LessThanEqual" Type="Integer" Text="The problems cannot outnumber the results." />
    <asp:CompareValidator ID="CompareValidator2" runat="server" ControlToValidate="RecentResultTextBox" ControlToCompare="RecentFailTextBox" Operator="GreaterThanEqual" Type="Integer" Text="The results cannot be fewer than the problems." /><br />
    <asp:RadioButton ID="Radio3" runat="server" GroupName="Condition" Text="When the rule finds a problem" />
    <asp:TextBox ID="FailSeqTextBox" runat="server" Text="3" Columns="3" />
    times in a row
    <asp:RangeValidator ID="RangeValidator1" runat="server" ControlToValidate="FailSeqTextBox" Type="Integer" MinimumValue="1" MaximumValue="100" Text="1-100" /><br />
    Repeat:
    <radC:RadComboBox ID="IntervalComboBox" runat="server">
        <Items>
            <radC:RadComboBoxItem Text="Every time" Value="0" />
            <radC:RadComboBoxItem Text="At most every 5 minutes" Value="300" />
            <radC:RadComboBoxItem Text="At most every 10 minutes" Value="600" />
            <radC:RadComboBoxItem Text="At most every 30 minutes" Value="1800" />
            <radC:RadComboBoxItem Text="At most every hour" Value="3600" />
            <radC:RadComboBoxItem Text="At most once a day" Value="86400" />
        </Items>
    </radC:RadComboBox>
</fieldset>
