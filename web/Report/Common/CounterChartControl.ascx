<%@ Control Language="C#" Inherits="Report_Common_CounterChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="RadChartCounter" runat="server" Width="700px" Height="300px" />
<table>
    <tr><td><asp:Localize ID="Localize1" runat="server" Text="Counter" /></td><td><asp:Label ID="Counter" runat="server" /></td></tr>
    <tr><td><asp:Localize ID="Localize2" runat="server" Text="Minimum" /></td><td><asp:Label ID="MinValue" runat="server" /></td></tr>
    <tr><td><asp:Localize ID="Localize3" runat="server" Text="Maximum" /></td><td><asp:Label ID="MaxValue" runat="server" /></td></tr>
    <tr><td><asp:Localize ID="Localize4" runat="server" Text="Average" /></td><td><asp:Label ID="Average" runat="server" /></td></tr>
</table>
