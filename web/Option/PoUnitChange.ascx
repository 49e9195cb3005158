<%@ Control Language="C#" Inherits="Option_PoUnitChange" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<h3><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/unit_32.gif" /> <asp:Localize ID="Localize12" runat="server" Text="Unit conversions" /></h3>
<p><asp:Localize ID="Localize3" runat="server" Text="Charts show a counter of the first unit in the second, after the operation." /> <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="PoUnitChange" /></p>
<radG:RadGrid ID="UnitGrid" runat="server" OnNeedDataSource="UnitGrid_NeedDataSource" OnDeleteCommand="UnitGrid_DeleteCommand">
    <MasterTableView DataKeyNames="uc_id" NoMasterRecordsText="No unit conversion.">
        <Columns>
            <radG:GridBoundColumn DataField="uc_id" UniqueName="uc_id" Visible="false" />
            <radG:GridBoundColumn DataField="unit_name" UniqueName="unit_name" HeaderText="Unit" />
            <radG:GridBoundColumn DataField="unit_name_change" UniqueName="unit_name_change" HeaderText="Shown as" />
            <radG:GridTemplateColumn UniqueName="unit_calc" HeaderText="Operation">
                <ItemTemplate><%# "+-*/"[(int)Eval("unit_calc") - 1] %> <%# Eval("unit_value") %></ItemTemplate>
            </radG:GridTemplateColumn>
            <radG:GridTemplateColumn UniqueName="ModifyColumn" HeaderText="">
                <ItemTemplate><a href="#" onclick="window.open('<%# ResolveUrl("~/Admin/Option/PoUnitForm.aspx") %>?id=<%# Eval("uc_id") %>', 'PoUnitForm', 'width=420,height=260'); return false;">Edit</a></ItemTemplate>
            </radG:GridTemplateColumn>
            <radG:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="ImageButton" ImageUrl="~/Images/delete.gif" Text="Delete" ConfirmText="Delete this unit conversion?" />
        </Columns>
    </MasterTableView>
</radG:RadGrid>
<asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="window.open('../Admin/Option/PoUnitForm.aspx?new=true', 'PoUnitForm', 'width=420,height=260'); return false;" />
