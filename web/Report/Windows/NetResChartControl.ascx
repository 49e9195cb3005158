<%@ Control Language="C#" Inherits="Report_Windows_NetResChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartIn" runat="server" Width="700px" Height="300px" />
<radC:RadChart ID="RadChartOut" runat="server" Width="700px" Height="300px" />
