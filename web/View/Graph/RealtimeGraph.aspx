<%@ Page Language="C#" Inherits="View_Graph_RealtimeGraph" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Live graph</title></head>
<body onload="RtStart()">
<form id="form1" runat="server">
 <h3><asp:Label ID="TitleLabel" runat="server" /></h3>
 Refresh every
 <rad:RadComboBox ID="UpdateComboBox" runat="server" AutoPostBack="true" OnSelectedIndexChanged="UpdateComboBox_SelectedIndexChanged" Width="80px">
  <Items>
   <rad:RadComboBoxItem Text="10 s" Value="10" /><rad:RadComboBoxItem Text="20 s" Value="20" />
   <rad:RadComboBoxItem Text="30 s" Value="30" /><rad:RadComboBoxItem Text="40 s" Value="40" />
   <rad:RadComboBoxItem Text="50 s" Value="50" /><rad:RadComboBoxItem Text="60 s" Value="60" />
  </Items>
 </rad:RadComboBox>
 <asp:TextBox ID="cpUpdateData" runat="server" style="display:none" />
 <asp:TextBox ID="cpLastTime" runat="server" style="display:none" />
 <div id="RtGraphs"></div>
 <rad:RadAjaxTimer ID="RadAjaxTimer1" runat="server" OnTick="RadAjaxTimer1_Tick" UpdatedControls="cpUpdateData,cpLastTime" OnClientResponseEnd="AjaxComplete" />
 <script type="text/javascript">
 // Each graph keeps the last 150 samples of one counter. The series live in sessionStorage under
 // the page's address, so a postback (changing the interval) keeps them.
 var RtKey = 'rt:' + location.search, RtList = [], RtSize = 150;
 function AddGraph(id, type, name, unit, color, unitChange, unitValue, unitCalc) {
     RtList.push({ id: String(id), type: type, name: name, unit: unit,
         color: '#' + ('00000' + (((color & 0xFF) << 16) | (color & 0xFF00) | ((color >> 16) & 0xFF)).toString(16)).slice(-6),
         unitChange: unitChange, unitValue: unitValue, unitCalc: unitCalc, values: [] });
 }
 function RtValue(g, v) {
     if (!g.unitChange) return v;
     switch (g.unitCalc) { case 1: return v + g.unitValue; case 2: return v - g.unitValue; case 3: return v * g.unitValue; case 4: return g.unitValue ? v / g.unitValue : v; }
     return v;
 }
 function AjaxComplete() {
     var data = document.getElementById('<%= cpUpdateData.ClientID %>').value;
     var parts = data == '' ? [] : data.split(',');
     for (var i = 0; i + 1 < parts.length; i += 2) {
         for (var k = 0; k < RtList.length; k++) {
             if (RtList[k].id == parts[i]) {
                 RtList[k].values.push(RtValue(RtList[k], parseFloat(parts[i + 1])));
                 if (RtList[k].values.length > RtSize) RtList[k].values.shift();
             }
         }
     }
     document.getElementById('<%= cpUpdateData.ClientID %>').value = '';
     if (window.sessionStorage) sessionStorage.setItem(RtKey, JSON.stringify(RtList));
     RtDraw();
 }
 function RtDraw() {
     var html = '';
     for (var k = 0; k < RtList.length; k++) {
         var g = RtList[k], max = 0, last = g.values.length ? g.values[g.values.length - 1] : 0, pts = '';
         for (var i = 0; i < g.values.length; i++) max = Math.max(max, g.values[i]);
         if (max <= 0) max = 1;
         for (var i = 0; i < g.values.length; i++) pts += (i * 600 / (RtSize - 1)).toFixed(1) + ',' + (110 - g.values[i] / max * 100).toFixed(1) + ' ';
         html += '<div>' + g.name.replace(/&/g, '&amp;').replace(/</g, '&lt;') + ': ' + last + ' ' + g.unit.replace(/</g, '&lt;') + ' (max ' + max + ')</div>' +
             '<svg width="600" height="115" style="border:1px solid #ccc"><polyline fill="none" stroke="' + g.color + '" points="' + pts + '"/></svg>';
     }
     document.getElementById('RtGraphs').innerHTML = html;
 }
 function RtStart() {
     if (window.Initialize) { Initialize(); return; }
     var saved = window.sessionStorage ? sessionStorage.getItem(RtKey) : null;
     if (saved) RtList = JSON.parse(saved);
     AjaxComplete();
 }
 </script>
</form>
</body>
</html>
