<%@ Page Language="C#" Inherits="View_Graph_CounterGraph" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Counter graph</title></head>
<body>
<form id="form1" runat="server">
 <h3><asp:Label ID="TitleLabel" runat="server" /></h3>
 <table>
  <tr><td>Period</td><td><asp:Label ID="TermLabel" runat="server" /></td></tr>
  <tr><td>Description</td><td><asp:Label ID="DescLabel" runat="server" /></td></tr>
  <tr><td>Unit</td><td><asp:Label ID="UnitLabel" runat="server" /></td></tr>
  <tr><td>Scale</td><td><asp:Label ID="ScaleLabel" runat="server" /></td></tr>
  <tr><td>Minimum</td><td><asp:Label ID="MinLabel" runat="server" /></td></tr>
  <tr><td>Maximum</td><td><asp:Label ID="MaxLabel" runat="server" /></td></tr>
  <tr><td>Average</td><td><asp:Label ID="AvgLabel" runat="server" /></td></tr>
 </table>
 <asp:CheckBox ID="AutoScaleCheckBox" runat="server" Text="Autoscale" AutoPostBack="true" OnCheckedChanged="AutoScaleCheckBox_CheckedChanged" />
 <rad:RadChart ID="Chart" runat="server" Width="700px" Height="300px" />
</form>
</body>
</html>
