<%@ Control Language="C#" Inherits="Report_Common_PortTransChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartInDetail" runat="server" Width="700px" Height="300px" />
<radC:RadChart ID="RadChartOutDetail" runat="server" Width="700px" Height="300px" />
