<%@ Control Language="C#" Inherits="Option_PoSchedule" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<h3><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/schedule_32.gif" /> <asp:Localize ID="Localize12" runat="server" Text="Maintenance windows" /></h3>
<p><asp:Localize ID="Localize1" runat="server" Text="No alerts are sent during a maintenance window." /> <uc:HelpButton ID="HelpButtonControl2" runat="server" HelpIndex="PoSchedule" /></p>
<radG:RadGrid ID="CheckupGrid" runat="server" OnNeedDataSource="CheckupGrid_NeedDataSource" OnDeleteCommand="CheckupGrid_DeleteCommand">
    <MasterTableView DataKeyNames="checkup_id" NoMasterRecordsText="No maintenance window.">
        <Columns>
            <radG:GridBoundColumn DataField="checkup_id" UniqueName="checkup_id" Visible="false" />
            <radG:GridTemplateColumn UniqueName="checkup_start" HeaderText="From">
                <ItemTemplate><%# GetCheckupTimeString((int)Eval("checkup_type"), (DateTime)Eval("checkup_start")) %></ItemTemplate>
            </radG:GridTemplateColumn>
            <radG:GridTemplateColumn UniqueName="checkup_end" HeaderText="To">
                <ItemTemplate><%# GetCheckupTimeString((int)Eval("checkup_type"), (DateTime)Eval("checkup_end")) %></ItemTemplate>
            </radG:GridTemplateColumn>
            <radG:GridTemplateColumn UniqueName="ModifyColumn" HeaderText="">
                <ItemTemplate><a href="#" onclick="window.open('<%# ResolveUrl("~/Admin/Option/PoSchForm.aspx") %>?id=<%# Eval("checkup_id") %>', 'PoSchForm', 'width=420,height=260'); return false;">Edit</a></ItemTemplate>
            </radG:GridTemplateColumn>
            <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/delete.gif" Text="Delete" ConfirmText="Delete this maintenance window?" />
        </Columns>
    </MasterTableView>
</radG:RadGrid>
<asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="window.open('../Admin/Option/PoSchForm.aspx?new=true', 'PoSchForm', 'width=420,height=260'); return false;" />
<asp:LinkButton ID="RefreshButton" runat="server" Text="Refresh" OnClick="RefreshButton_Click" CausesValidation="false" />
<asp:Button ID="Apply" runat="server" Text="Apply" OnClick="Apply_Click" Visible="false" />
