<%@ Control Language="C#" Inherits="Report_Common_ProblemChartControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<h3><asp:Label ID="LabelSensor" runat="server" /></h3>
<radC:RadChart ID="RadChartHour" runat="server" Width="700px" Height="300px" />
<radC:RadChart ID="RadChartWeek" runat="server" Width="700px" Height="300px" />
<asp:Panel ID="Panel1" runat="server">
    <radC:RadGrid ID="RadGridProblem" runat="server"><MasterTableView NoMasterRecordsText="No problems"><Columns>
        <radC:GridBoundColumn DataField="occur_time" UniqueName="occur_time" HeaderText="Time" />
        <radC:GridBoundColumn DataField="problem_var" UniqueName="problem_var" HeaderText="Variable" />
        <radC:GridBoundColumn DataField="problem_desc" UniqueName="problem_desc" HeaderText="Description" />
    </Columns></MasterTableView></radC:RadGrid>
</asp:Panel>
