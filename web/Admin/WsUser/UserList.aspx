<%@ Page Language="C#" Inherits="Admin_WsUser_UserList" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Users</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin" />
        <h2><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/Admin/user_32.gif" /> <asp:Localize ID="Localize1" runat="server" Text="Users" /></h2>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="UserList" />
        <radG:RadGrid ID="RadGrid1" runat="server" AllowPaging="true" PageSize="20" OnNeedDataSource="RadGrid1_NeedDataSource"
            OnDeleteCommand="RadGrid1_DeleteCommand" OnItemDataBound="RadGrid1_ItemDataBound">
            <MasterTableView DataKeyNames="wa_id" NoMasterRecordsText="No users.">
                <Columns>
                    <radG:GridBoundColumn DataField="wa_id" UniqueName="wa_id" Visible="false" />
                    <radG:GridBoundColumn DataField="wa_account" UniqueName="wa_account" HeaderText="Account" />
                    <radG:GridTemplateColumn UniqueName="wa_name" HeaderText="Name">
                        <ItemTemplate><a href='UserForm.aspx?id=<%# Eval("wa_id") %>&amp;action=modify'><%# HttpUtility.HtmlEncode((string)Eval("wa_name")) %></a></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="wr_name" UniqueName="wr_name" HeaderText="Role" />
                    <radG:GridBoundColumn DataField="wt_name" UniqueName="wt_name" HeaderText="Monitors" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/delete.gif" Text="Delete" ConfirmText="Delete this user?" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
        <asp:Button ID="AddButton" runat="server" Text="Add user" OnClientClick="location.href='UserForm.aspx?action=new'; return false;" />
    </form>
</body>
</html>
