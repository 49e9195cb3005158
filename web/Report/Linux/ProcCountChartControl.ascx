<%@ Control Language="C#" Inherits="ASP.Report_Linux_ProcCountChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartProc" runat="server" Width="700px" Height="300px" />
