<%@ Page Language="C#" Inherits="Admin_Option_ActionTemplates" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Alert templates</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h2><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/Admin/alerttmpl_32.gif" /> <asp:Localize ID="Localize1" runat="server" Text="Alert templates" /></h2>
        <p><asp:Localize ID="Localize2" runat="server" Text="The three built-in templates (e-mail, SMS, pop-up) cannot be deleted." /></p>
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="ActionTemplates" />
        <radG:RadGrid ID="RadGrid1" runat="server" OnNeedDataSource="RadGrid1_NeedDataSource" OnDeleteCommand="RadGrid1_DeleteCommand" OnItemDataBound="RadGrid1_ItemDataBound">
            <MasterTableView DataKeyNames="at_id" NoMasterRecordsText="No template.">
                <Columns>
                    <radG:GridBoundColumn DataField="at_id" UniqueName="at_id" HeaderText="Id" />
                    <radG:GridTemplateColumn UniqueName="at_name" HeaderText="Name">
                        <ItemTemplate><a href='ActionTmplForm.aspx?atid=<%# Eval("at_id") %>&amp;action=modify'><%# HttpUtility.HtmlEncode((string)Eval("at_name")) %></a></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="at_desc" UniqueName="at_desc" HeaderText="Description" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/delete.gif" Text="Delete" ConfirmText="Delete this template?" />
                </Columns>
            </MasterTableView>
        </radG:RadGrid>
        <asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="location.href='ActionTmplForm.aspx?action=new'; return false;" />
    </form>
</body>
</html>
