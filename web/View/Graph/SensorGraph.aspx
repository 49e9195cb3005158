<%@ Page Language="C#" Inherits="View_Graph_SensorGraph" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="SelectCounter" Src="~/Common/SelectCounterControl.ascx" %>
<%@ Register TagPrefix="uc" TagName="CounterGraph" Src="~/View/Graph/CounterGraphControl.ascx" %>
<html>
<head runat="server"><title>Sensor graph</title></head>
<body>
<form id="form1" runat="server">
 <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" CheckOwnDevice="true" />
 <h3><asp:Label ID="TitleLabel" runat="server" /> <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="SensorGraph" /></h3>
 <table>
  <tr>
   <td valign="top">
    <uc:SelectCounter ID="SelectCounter" runat="server" CheckBoxes="true" /><br />
    From <rad:RadDatePicker ID="BeginDatePicker" runat="server" />
    to <rad:RadDatePicker ID="EndDatePicker" runat="server" /><br />
    <asp:Button ID="DrawButton" runat="server" Text="Draw" OnClick="DrawButton_Click" />
    <asp:Button ID="RealtimeButton" runat="server" Text="Live graph" OnClick="RealtimeButton_Click" />
    <asp:Button ID="AddGraphButton" runat="server" Text="Save as graph" OnClick="AddGraphButton_Click" />
   </td>
   <td valign="top"><uc:CounterGraph ID="CounterChart" runat="server" /></td>
  </tr>
 </table>
 <asp:TextBox ID="RtGraphIdTextBox" runat="server" style="display:none" />
 <asp:TextBox ID="GuidTextBox" runat="server" style="display:none" />
 <rad:RadAjaxManager ID="RadAjaxManager1" runat="server" />
 <script type="text/javascript">
 (function () {
     var title = encodeURIComponent(document.getElementById('<%= TitleLabel.ClientID %>').innerHTML);
     var sid = '<%= _sensorId %>';
     var rt = document.getElementById('<%= RtGraphIdTextBox.ClientID %>');
     if (rt.value != '') {
         window.open('RealtimeGraph.aspx?id=' + rt.value + '&sid=' + sid + '&title=' + title, '_blank', 'width=720,height=520,resizable=yes');
         rt.value = '';
     }
     var g = document.getElementById('<%= GuidTextBox.ClientID %>');
     if (g.value != '') {
         var page = navigator.userAgent.indexOf('Firefox') >= 0 ? 'AddToList_fx.aspx' : 'AddToList.aspx';
         window.open(page + '?id=' + g.value + '&name=' + title, '_blank', 'width=420,height=260,resizable=yes');
         g.value = '';
     }
 })();
 </script>
</form>
</body>
</html>
