<%@ Control Language="C#" Inherits="Report_Windows_SysResChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartCpu" runat="server" Width="700px" Height="300px" /><p><asp:Label ID="LabelCpu" runat="server" /></p>
<radC:RadChart ID="RadChartMem" runat="server" Width="700px" Height="300px" /><p><asp:Label ID="LabelMem" runat="server" /></p>
<radC:RadChart ID="RadChartDisk" runat="server" Width="700px" Height="300px" /><p><asp:Label ID="LabelDisk" runat="server" /></p>
