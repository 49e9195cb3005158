<%@ Page Language="C#" Inherits="View_Graph_RegGraphList" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>My graphs</title></head>
<body>
<form id="form1" runat="server">
 <h3>My graphs <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="RegGraphList" /></h3>
 <rad:RadGrid ID="GraphGrid" runat="server" OnNeedDataSource="GraphGrid_NeedDataSource" OnUpdateCommand="GraphGrid_UpdateCommand" OnInsertCommand="GraphGrid_InsertCommand" OnDeleteCommand="GraphGrid_DeleteCommand">
  <MasterTableView DataKeyNames="gp_id" CommandItemDisplay="Top" NoMasterRecordsText="No graphs yet.">
   <CommandItemTemplate><asp:LinkButton ID="AddButton" runat="server" CommandName="InitInsert" Text="New graph" /></CommandItemTemplate>
   <Columns>
    <rad:GridBoundColumn DataField="gp_id" UniqueName="gp_id" Visible="false" />
    <rad:GridTemplateColumn UniqueName="gp_name" HeaderText="Name"><ItemTemplate>
     <a href='RegGraph.aspx?id=<%# Eval("gp_id") %>'><%# Server.HtmlEncode(Convert.ToString(Eval("gp_name"))) %></a>
    </ItemTemplate></rad:GridTemplateColumn>
    <rad:GridBoundColumn DataField="gp_desc" UniqueName="gp_desc" HeaderText="Description" />
    <rad:GridEditCommandColumn />
    <rad:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="LinkButton" Text="Delete" ConfirmText="Delete this graph?" />
   </Columns>
   <EditFormSettings EditFormType="Template"><FormTemplate>
    Name <asp:TextBox ID="NameTextBox" runat="server" MaxLength="64" Text='<%# Convert.ToString(Eval("gp_name")) %>' />
    Description <asp:TextBox ID="DescTextBox" runat="server" MaxLength="255" Text='<%# Convert.ToString(Eval("gp_desc")) %>' />
    <asp:Button ID="OkButton" runat="server" Text="OK" CommandName='<%# (Container as Telerik.WebControls.GridItem).ItemIndex < 0 ? "PerformInsert" : "Update" %>' />
    <asp:Button ID="CancelButton" runat="server" Text="Cancel" CommandName="Cancel" CausesValidation="false" />
   </FormTemplate></EditFormSettings>
  </MasterTableView>
 </rad:RadGrid>
</form>
</body>
</html>
