<%@ Page Language="C#" Inherits="Admin_Option_AlertList" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Alert groups</title>
<script type="text/javascript">
function AddAlert(item) { location.href = 'AlertForm.aspx?action=new&atid=' + item.Value; return false; }
</script>
</head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h2><asp:Image ID="AlertImage" runat="server" ImageUrl="~/Images/Admin/alert_32.gif" /> <asp:Localize ID="Localize1" runat="server" Text="Alert groups" /></h2>
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="AlertList" />
        <radG:RadGrid ID="RadGrid1" runat="server" AllowPaging="true" PageSize="20" OnNeedDataSource="RadGrid1_NeedDataSource" OnDeleteCommand="RadGrid1_DeleteCommand">
            <MasterTableView DataKeyNames="alert_id" NoMasterRecordsText="No alert group.">
                <Columns>
                    <radG:GridBoundColumn DataField="alert_id" UniqueName="alert_id" Visible="false" />
                    <radG:GridTemplateColumn UniqueName="alert_name" HeaderText="Name">
                        <ItemTemplate><%# GetName((string)Eval("alert_name"), (int)Eval("alert_id"), (int)Eval("at_id")) %></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="at_name" UniqueName="at_name" HeaderText="Type" />
                    <radG:GridBoundColumn DataField="alert_desc" UniqueName="alert_desc" HeaderText="Description" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/delete.gif" Text="Delete" ConfirmText="Delete this alert group?" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
        <asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="AddItemMenu.Show(event); return false;" />
        <radG:RadMenu ID="AddItemMenu" runat="server" IsContext="true" Flow="Vertical" OnClientItemClicked="AddAlert" />
    </form>
</body>
</html>
