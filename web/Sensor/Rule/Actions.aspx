<%@ Page Language="C#" Inherits="Sensor_Rule_Actions" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Actions</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
        <h3><asp:Image ID="RuleImage" runat="server" AlternateText="" />
            <asp:Localize ID="Localize1" runat="server" Text="Actions of" />
            <asp:Label ID="RuleLabel" runat="server" /></h3>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="Actions" />
        <radG:RadGrid ID="ActionGrid" runat="server" OnNeedDataSource="ActionGrid_NeedDataSource"
            OnItemCommand="ActionGrid_ItemCommand" OnDeleteCommand="ActionGrid_DeleteCommand">
            <MasterTableView NoMasterRecordsText="No actions.">
                <Columns>
                    <radG:GridBoundColumn DataField="action_id" UniqueName="action_id" Visible="false" />
                    <radG:GridBoundColumn DataField="action_type" UniqueName="action_type" Visible="false" />
                    <radG:GridButtonColumn UniqueName="action_name" CommandName="EditAction" DataTextField="action_name" ButtonType="LinkButton" HeaderText="Action" />
                    <radG:GridTemplateColumn UniqueName="type_text" HeaderText="Type"><ItemTemplate><%# GetActionTypeText((int)Eval("action_type")) %></ItemTemplate></radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="action_desc" UniqueName="action_desc" HeaderText="Description" />
                    <radG:GridButtonColumn UniqueName="UpColumn" CommandName="Up" Text="Up" ButtonType="LinkButton" />
                    <radG:GridButtonColumn UniqueName="DownColumn" CommandName="Down" Text="Down" ButtonType="LinkButton" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/Common/delete.gif" Text="Delete" ConfirmText="Delete this action?" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
        <asp:Button ID="AddActionButton" runat="server" Text="Add action" OnClientClick="AddActionMenu.Show(event); return false;" />
        <radG:RadMenu ID="AddActionMenu" runat="server" IsContext="true" OnClientItemClicked="AddAction">
            <Items>
                <radG:RadMenuItem Text="Script" Value="1" />
                <radG:RadMenuItem Text="Alert" Value="2" />
                <radG:RadMenuItem Text="Predefined action" Value="3" />
            </Items>
        </radG:RadMenu>
        <asp:Panel ID="Action2Panel" runat="server">
            <h4><asp:Localize ID="Localize3" runat="server" Text="Actions when the problem ends" /></h4>
            <radG:RadGrid ID="Action2Grid" runat="server" OnNeedDataSource="Action2Grid_NeedDataSource"
                OnItemCommand="Action2Grid_ItemCommand" OnDeleteCommand="Action2Grid_DeleteCommand">
                <MasterTableView NoMasterRecordsText="No actions.">
                    <Columns>
                        <radG:GridBoundColumn DataField="action_id" UniqueName="action_id" Visible="false" />
                        <radG:GridBoundColumn DataField="action_type" UniqueName="action_type" Visible="false" />
                        <radG:GridButtonColumn UniqueName="action_name" CommandName="EditAction" DataTextField="action_name" ButtonType="LinkButton" HeaderText="Action" />
                        <radG:GridBoundColumn DataField="action_desc" UniqueName="action_desc" HeaderText="Description" />
                        <radG:GridButtonColumn UniqueName="UpColumn" CommandName="Up" Text="Up" ButtonType="LinkButton" />
                        <radG:GridButtonColumn UniqueName="DownColumn" CommandName="Down" Text="Down" ButtonType="LinkButton" />
                        <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/Common/delete.gif" Text="Delete" ConfirmText="Delete this action?" />
                    </Columns>
                </MasterTableView>
            </radG:RadGrid>
            <asp:Button ID="AddAction2Button" runat="server" Text="Add alert" OnClientClick="AddAction({ Value: 'a2' }); return false;" />
        </asp:Panel>
        <asp:Button ID="BackButton" runat="server" Text="Rules" OnClientClick="GoRules(); return false;" />
        <script type="text/javascript">
            var query = '?sid=<%= _sensorId %>&rid=<%= _ruleId %>&aid=0&sname=<%= HttpUtility.UrlEncode(_sensorName) %>';
            function AddAction(item) {
                var pages = { '1': 'ActionUserDefinedInfo.aspx', '2': 'ActionAlertInfo.aspx', '3': 'ActionPredefinedInfo.aspx', 'a2': 'Action2AlertInfo.aspx' };
                window.location.href = pages[item.Value] + query;
                return false;
            }
            function GoRules() {
                window.location.href = 'ProblemAnalysis.aspx?id=<%= _sensorId %>&name=<%= HttpUtility.UrlEncode(_sensorName) %>';
            }
        </script>
    </form>
</body>
</html>
