<%@ Control Language="C#" Inherits="View_Graph_RegCounterChartControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<script type="text/javascript">
function RegCounterScale(e, target) {
    document.getElementById('<%= ScaleParamTextBox.ClientID %>').value = target;
    window['<%= ScaleMenu.ClientID %>'].Show(e);
    return false;
}
function RegCounterScaleColor(type, id) {
    window.open('RegScaleColor_fx.aspx?type=' + type + '&id=' + id, 'ScaleColor', 'width=420,height=260,resizable=yes');
    return false;
}
</script>
<rad:RadChart ID="Chart" runat="server" Width="700px" Height="300px" />
<rad:RadGrid ID="ChartGrid" runat="server" OnNeedDataSource="ChartGrid_NeedDataSource" OnItemDataBound="ChartGrid_ItemDataBound" OnDeleteCommand="ChartGrid_DeleteCommand">
 <MasterTableView DataKeyNames="cgid,type" NoMasterRecordsText="No counters in this graph.">
  <Columns>
   <rad:GridTemplateColumn UniqueName="name" HeaderText="Counter"><ItemTemplate>
    <a href="#" title="Line scale and colour" onclick='return RegCounterScaleColor("<%# Eval("type") %>", <%# Eval("cgid") %>)'><span style='display:inline-block;width:10px;height:10px;background:#<%# (((int)Eval("color")) & 0xFFFFFF).ToString("X6") %>'></span></a>
    <a target="_blank" href='CounterGraph.aspx?type=<%# Eval("type") %>&amp;value=<%# Eval("id") %>&amp;begin=<%# BeginDate.ToString("yyyy-MM-dd") %>&amp;end=<%# EndDate.ToString("yyyy-MM-dd") %>&amp;scale=<%# Eval("scale") %>'><%# Server.HtmlEncode((string)Eval("name")) %></a>
   </ItemTemplate></rad:GridTemplateColumn>
   <rad:GridTemplateColumn UniqueName="device_name" HeaderText="Device"><ItemTemplate> <asp:Literal ID="DeviceLiteral" runat="server" Text='<%# Eval("d_id") + "|" + Server.HtmlEncode((string)Eval("device_name")) %>' /></ItemTemplate></rad:GridTemplateColumn>
   <rad:GridTemplateColumn UniqueName="sensor_name" HeaderText="Sensor"><ItemTemplate> <asp:Literal ID="SensorLiteral" runat="server" Text='<%# Eval("s_id") + "|" + Server.HtmlEncode((string)Eval("sensor_name")) %>' /></ItemTemplate></rad:GridTemplateColumn>
   <rad:GridBoundColumn DataField="unit" UniqueName="unit" HeaderText="Unit" />
   <rad:GridTemplateColumn UniqueName="scale" HeaderText="Scale"><ItemTemplate>
    <a href="#" title="Change the scale" onclick='return RegCounterScale(event, "<%# Eval("type") %>|<%# Eval("cgid") %>")'><%# string.Format("{0:0.0######}", Eval("scale")) %></a>
   </ItemTemplate></rad:GridTemplateColumn>
   <rad:GridBoundColumn DataField="min" UniqueName="min" HeaderText="Minimum" DataFormatString="{0:F}" />
   <rad:GridBoundColumn DataField="max" UniqueName="max" HeaderText="Maximum" DataFormatString="{0:F}" />
   <rad:GridBoundColumn DataField="average" UniqueName="average" HeaderText="Average" DataFormatString="{0:F}" />
   <rad:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="LinkButton" Text="Remove" ConfirmText="Remove this counter from the graph?" />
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
