<%@ Page Language="C#" Inherits="View_Graph_RegGraph" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="RegCounterChart" Src="~/View/Graph/RegCounterChartControl.ascx" %>
<html>
<head runat="server"><title>Graph</title></head>
<body>
<form id="form1" runat="server">
 <script type="text/javascript">
 function TreeNodeHighlight(type, id) {
     if (window.top != window && window.top.TreeNodeHighlight) window.top.TreeNodeHighlight(type, id);
 }
 function RefreshGraph() { location.href = 'RegGraph.aspx?' + GraphRange(); }
 function AddCounters() {
     window.open('RegAddCounter_fx.aspx?id=<%= _graphId %>', 'AddCounter', 'width=420,height=520,resizable=yes,scrollbars=yes');
     return false;
 }
 function GraphRange() {
     return 'id=<%= _graphId %>&begin=' + document.getElementById('<%= BeginDatePicker.ClientID %>').value +
         '&end=' + document.getElementById('<%= EndDatePicker.ClientID %>').value;
 }
 </script>
 <h3><asp:Label ID="TitleLabel" runat="server" /> <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="RegGraph" /></h3>
 <asp:Panel ID="Panel1" runat="server">
  From <rad:RadDatePicker ID="BeginDatePicker" runat="server" />
  to <rad:RadDatePicker ID="EndDatePicker" runat="server" />
  <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
  <asp:Button ID="RegAddCounterButton" runat="server" Text="Add counters" UseSubmitBehavior="false"
   OnClientClick="return AddCounters();" />
  <asp:Button ID="RealtimeButton" runat="server" Text="Live graph" OnClick="RealtimeButton_Click" />
  <asp:Button ID="NewOpenButton" runat="server" Text="Open in new window" UseSubmitBehavior="false"
   OnClientClick="window.open('RegGraph.aspx?popup=true&' + GraphRange(), '_blank', 'width=760,height=560,resizable=yes,scrollbars=yes'); return false;" />
  <asp:Button ID="GotoListButton" runat="server" Text="Graph list" UseSubmitBehavior="false"
   OnClientClick="location.href = 'RegGraphList.aspx'; return false;" />
 </asp:Panel>
 <uc:RegCounterChart ID="CounterChart" runat="server" />
 <asp:TextBox ID="RtGraphIdTextBox" runat="server" style="display:none" />
 <rad:RadAjaxManager ID="RadAjaxManager1" runat="server" />
 <script type="text/javascript">
 (function () {
     var rt = document.getElementById('<%= RtGraphIdTextBox.ClientID %>');
     if (rt.value != '') {
         var title = encodeURIComponent(document.getElementById('<%= TitleLabel.ClientID %>').innerHTML);
         window.open('RealtimeGraph.aspx?id=' + rt.value + '&title=' + title, '_blank', 'width=720,height=520,resizable=yes');
         rt.value = '';
     }
 })();
 </script>
</form>
</body>
</html>
