<%@ Control Language="C#" Inherits="Report_Common_PortErrorChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartInError" runat="server" Width="700px" Height="300px" />
<radC:RadChart ID="RadChartOutError" runat="server" Width="700px" Height="300px" />
