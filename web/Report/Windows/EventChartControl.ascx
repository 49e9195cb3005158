<%@ Control Language="C#" Inherits="Report_Windows_EventChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelTitle" runat="server" /></h3>
<radC:RadChart ID="EventChart" runat="server" Width="700px" Height="300px" />
<asp:Panel ID="Panel1" runat="server">
    <table>
        <tr><th>Time</th><th>Type</th><th>Source</th><th>Category</th><th>User</th><th>Description</th></tr>
        <asp:Repeater ID="EventRepeater" runat="server"><ItemTemplate>
        <tr><td><%# Eval("event_datetime") %></td><td><%# GetEventType((int)Eval("event_type")) %></td><td><%# Eval("event_source") %></td>
            <td><%# GetCategory((string)Eval("event_category")) %></td><td><%# GetUser((string)Eval("event_user")) %></td><td><%# Server.HtmlEncode((string)Eval("event_desc")) %></td></tr>
        </ItemTemplate></asp:Repeater>
    </table>
</asp:Panel>
