<%@ Control Language="C#" Inherits="Report_Windows_ProcResChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartCpu" runat="server" Width="700px" Height="300px" />
<radC:RadChart ID="RadChartMem" runat="server" Width="700px" Height="300px" />
