<%@ Page Language="C#" Inherits="Sensor_Rule_ActionPredefinedInfo" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="ActionCondition" Src="~/Sensor/Rule/ActionConditionControl.ascx" %>
<html>
<head runat="server"><title>Predefined action</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Localize ID="Localize1" runat="server" /></h3>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="ActionPredefinedInfo" />
        <p>Action
            <radC:RadComboBox ID="ActionComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ActionComboBox_SelectedIndexChanged">
                <Items><radC:RadComboBoxItem Text="(choose an action)" Value="" /></Items>
            </radC:RadComboBox></p>
        <asp:Panel ID="VarPanel1" runat="server" Visible="false"><asp:Label ID="VarLabel1" runat="server" /> <asp:TextBox ID="VarTextbox1" runat="server" /></asp:Panel>
        <asp:Panel ID="VarPanel2" runat="server" Visible="false"><asp:Label ID="VarLabel2" runat="server" /> <asp:TextBox ID="VarTextbox2" runat="server" /></asp:Panel>
        <asp:Panel ID="VarPanel3" runat="server" Visible="false"><asp:Label ID="VarLabel3" runat="server" /> <asp:TextBox ID="VarTextbox3" runat="server" /></asp:Panel>
        <asp:Panel ID="VarPanel4" runat="server" Visible="false"><asp:Label ID="VarLabel4" runat="server" /> <asp:TextBox ID="VarTextbox4" runat="server" /></asp:Panel>
        <asp:Panel ID="VarPanel5" runat="server" Visible="false"><asp:Label ID="VarLabel5" runat="server" /> <asp:TextBox ID="VarTextbox5" runat="server" /></asp:Panel>
        <asp:Panel ID="NoVarPanel" runat="server" Visible="false">
            <asp:Label ID="Label5" runat="server" Text="The parameters are part of the stored script and cannot be changed here." />
        </asp:Panel>
        <p>Description <asp:TextBox ID="DescTextBox" runat="server" MaxLength="255" Columns="60" /></p>
        <uc:ActionCondition ID="ActionCondition" runat="server" />
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
        <input type="button" value="Actions" onclick="window.location.href = 'Actions.aspx?sid=<%= _sensorId %>&rid=<%= _ruleId %>&sname=<%= HttpUtility.UrlEncode(_sensorName) %>';" />
    </form>
</body>
</html>
