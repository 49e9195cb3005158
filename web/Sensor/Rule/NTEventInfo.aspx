<%@ Page Language="C#" Inherits="Sensor_Rule_NTEventInfo" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Event log rule</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="NTEventInfo" />
        <table>
            <tr><td>Name</td>
                <td><asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" />
                    <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="NameTextBox" Text="*" /></td></tr>
            <tr><td></td><td><asp:CheckBox ID="ApplyCheckBox" runat="server" Text="Apply this rule" Checked="true" /></td></tr>
            <tr><td>Event</td><td><radC:RadComboBox ID="EventComboBox" runat="server" /></td></tr>
        </table>
        <fieldset><legend>Report events that match</legend>
            Sources (comma-separated, empty = any) <asp:TextBox ID="SourceTextBox" runat="server" /><br />
            Types <asp:CheckBoxList ID="TypeCheckBoxList" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Text="Error" Value="1" />
                <asp:ListItem Text="Warning" Value="2" />
                <asp:ListItem Text="Information" Value="3" />
                <asp:ListItem Text="Audit success" Value="4" />
                <asp:ListItem Text="Audit failure" Value="5" />
            </asp:CheckBoxList>
            Message contains <asp:TextBox ID="MsgTextBox" runat="server" />
        </fieldset>
        <fieldset><legend>Except events that match</legend>
            Sources <asp:TextBox ID="ExSourceTextBox" runat="server" /><br />
            Types <asp:CheckBoxList ID="ExTypeCheckBoxList" runat="server" RepeatDirection="Horizontal">
                <asp:ListItem Text="Error" Value="1" />
                <asp:ListItem Text="Warning" Value="2" />
                <asp:ListItem Text="Information" Value="3" />
                <asp:ListItem Text="Audit success" Value="4" />
                <asp:ListItem Text="Audit failure" Value="5" />
            </asp:CheckBoxList>
            Message contains <asp:TextBox ID="ExMsgTextBox" runat="server" />
        </fieldset>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <input type="button" value="Rules" onclick="window.location.href = 'ProblemAnalysis.aspx?id=<%= _sensorId %>&name=<%= HttpUtility.UrlEncode(_sensorName) %>';" />
    </form>
</body>
</html>
