<%@ Control Language="C#" Inherits="Report_Snmp_LoadAvChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartLoad" runat="server" Width="700px" Height="300px" />
