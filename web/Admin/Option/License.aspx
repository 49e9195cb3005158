<%@ Page Language="C#" Inherits="Admin_Option_License" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Licence</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin" />
        <h2><asp:Image ID="LicenseImage" runat="server" ImageUrl="~/Images/Admin/license_32.gif" /> <asp:Localize ID="Localize1" runat="server" Text="Licence keys" /></h2>
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="License" />
        <radG:RadGrid ID="LicenseGrid" runat="server" OnNeedDataSource="LicenseGrid_NeedDataSource" OnItemDataBound="LicenseGrid_ItemDataBound"
            OnInsertCommand="LicenseGrid_InsertCommand" OnDeleteCommand="LicenseGrid_DeleteCommand">
            <MasterTableView DataKeyNames="lic_id" CommandItemDisplay="Top" NoMasterRecordsText="No licence key is registered.">
                <CommandItemTemplate>
                    <asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="Add a licence key" />
                    <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" />
                </CommandItemTemplate>
                <Columns>
                    <radG:GridBoundColumn DataField="lic_id" UniqueName="lic_id" Visible="false" />
                    <radG:GridTemplateColumn UniqueName="lic_key" HeaderText="Key">
                        <ItemTemplate><%# Eval("lic_key") is string ? GetDisplayLicenseKey((string)Eval("lic_key")) : "" %></ItemTemplate>
                    </radG:GridTemplateColumn>
                    <radG:GridBoundColumn DataField="lic_type" UniqueName="lic_type" HeaderText="Type" />
                    <radG:GridBoundColumn DataField="lic_count" UniqueName="lic_count" HeaderText="Count" />
                    <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/delete.gif" Text="Delete" ConfirmText="Delete this licence key?" />
                </Columns>
                <EditFormSettings EditFormType="Template">
                    <FormTemplate>
                        Licence key: <asp:TextBox ID="KeyTextBox" runat="server" MaxLength="23" Columns="26" />
                        <asp:Button ID="InsertButton" runat="server" CommandName="PerformInsert" Text="Register" />
                        <asp:Button ID="CancelButton" runat="server" CommandName="Cancel" Text="Cancel" CausesValidation="false" />
                    </FormTemplate>
                </EditFormSettings>
            </MasterTableView>
        </radG:RadGrid>
    </form>
</body>
</html>
