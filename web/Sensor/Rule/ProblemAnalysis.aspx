<%@ Page Language="C#" Inherits="Sensor_Rule_ProblemAnalysis" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Rules</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Image ID="SensorImage" runat="server" AlternateText="" />
            <asp:Localize ID="Localize1" runat="server" Text="Rules of" />
            <asp:Label ID="SensorLabel" runat="server" /></h3>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="ProblemAnalysis" />
        <radG:RadGrid ID="RuleGrid" runat="server" OnNeedDataSource="RuleGrid_NeedDataSource" OnItemDataBound="RuleGrid_ItemDataBound"
            OnItemCommand="RuleGrid_ItemCommand" OnDeleteCommand="RuleGrid_DeleteCommand">
            <MasterTableView NoMasterRecordsText="No rules.">
                <Columns>
                    <radG:GridBoundColumn DataField="ar_id" UniqueName="ar_id" Visible="false" />
                    <radG:GridBoundColumn DataField="rule_type" UniqueName="rule_type" Visible="false" />
                    <radG:GridButtonColumn UniqueName="rule_name" CommandName="EditRule" DataTextField="rule_name" ButtonType="LinkButton" HeaderText="Rule" />
                    <radG:GridTemplateColumn UniqueName="type_text" HeaderText="Type"><ItemTemplate><%# GetRuleTypeText((int)Eval("rule_type")) %></ItemTemplate></radG:GridTemplateColumn>
                    <radG:GridTemplateColumn UniqueName="apply_text" HeaderText="Applied"><ItemTemplate><%# GetApplyText((int)Eval("rule_apply")) %></ItemTemplate></radG:GridTemplateColumn>
                    <radG:GridButtonColumn UniqueName="ActionColumn" CommandName="EditAction" Text="Actions" ButtonType="LinkButton" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/Common/delete.gif" Text="Delete" ConfirmText="Delete this rule and its actions?" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
        <asp:Button ID="AddRuleButton" runat="server" Text="Add rule" OnClientClick="AddRuleMenu.Show(event); return false;" />
        <radG:RadMenu ID="AddRuleMenu" runat="server" IsContext="true" OnClientItemClicked="AddRule">
            <Items>
                <radG:RadMenuItem Text="Threshold rule" Value="4" />
                <radG:RadMenuItem Text="Network error rule" Value="5" />
                <radG:RadMenuItem Text="Event log rule" Value="6" />
            </Items>
        </radG:RadMenu>
        <script type="text/javascript">
            function AddRule(item) {
                var pages = { '4': 'ThresholdInfo.aspx', '5': 'NetErrorInfo.aspx', '6': 'NTEventInfo.aspx' };
                window.location.href = pages[item.Value] + '?sid=<%= _sensorId %>&rid=0&sname=<%= HttpUtility.UrlEncode(_sensorName) %>';
                return false;
            }
        </script>
    </form>
</body>
</html>
