<%@ Control Language="C#" Inherits="View_Graph_CounterGraphControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<script type="text/javascript">
function CounterGraphScale(e, target) {
    document.getElementById('<%= ScaleParamTextBox.ClientID %>').value = target;
    window['<%= ScaleMenu.ClientID %>'].Show(e);
    return false;
}
</script>
<rad:RadChart ID="Chart" runat="server" Width="700px" Height="300px" />
<rad:RadGrid ID="ChartGrid" runat="server" OnNeedDataSource="ChartGrid_NeedDataSource">
 <MasterTableView NoMasterRecordsText="No counters chosen.">
  <Columns>
   <rad:GridTemplateColumn UniqueName="name" HeaderText="Counter"><ItemTemplate>
    <span style='display:inline-block;width:10px;height:10px;background:#<%# (((int)Eval("color")) & 0xFFFFFF).ToString("X6") %>'></span>
    <a target="_blank" href='CounterGraph.aspx?type=<%# Eval("type") %>&amp;value=<%# Eval("id") %>&amp;begin=<%# BeginDate.ToString("yyyy-MM-dd") %>&amp;end=<%# EndDate.ToString("yyyy-MM-dd") %>'><%# Server.HtmlEncode((string)Eval("name")) %></a>
   </ItemTemplate></rad:GridTemplateColumn>
   <rad:GridBoundColumn DataField="unit" UniqueName="unit" HeaderText="Unit" />
   <rad:GridTemplateColumn UniqueName="scale" HeaderText="Scale"><ItemTemplate>
    <a href="#" title="Change the scale" onclick='return CounterGraphScale(event, "<%# Eval("type") %>|<%# Eval("id") %>")'><%# string.Format("{0:0.0######}", Eval("scale")) %></a>
   </ItemTemplate></rad:GridTemplateColumn>
   <rad:GridBoundColumn DataField="min" UniqueName="min" HeaderText="Minimum" DataFormatString="{0:F}" />
   <rad:GridBoundColumn DataField="max" UniqueName="max" HeaderText="Maximum" DataFormatString="{0:F}" />
   <rad:GridBoundColumn DataField="average" UniqueName="average" HeaderText="Average" DataFormatString="{0:F}" />
  </Columns>
 </MasterTableView>
</rad:RadGrid>
<rad:RadMenu ID="ScaleMenu" runat="server" IsContext="true" OnItemClick="ScaleMenu_ItemClick">
 <Items>
  <rad:RadMenuItem Text="0.0000001" /><rad:RadMenuItem Text="0.000001" /><rad:RadMenuItem Text="0.00001" />
  <rad:RadMenuItem Text="0.0001" /><rad:RadMenuItem Text="0.001" /><rad:RadMenuItem Text="0.01" />
  <rad:RadMenuItem Text="0.1" /><rad:RadMenuItem Text="1" /><rad:RadMenuItem Text="10" />
  <rad:RadMenuItem Text="100" /><rad:RadMenuItem Text="1000" /><rad:RadMenuItem Text="10000" />
  <rad:RadMenuItem Text="100000" /><rad:RadMenuItem Text="1000000" /><rad:RadMenuItem Text="10000000" />
 </Items>
</rad:RadMenu>
<asp:TextBox ID="ScaleParamTextBox" runat="server" style="display:none" />
