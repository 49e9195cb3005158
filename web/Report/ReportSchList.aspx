<%@ Page Language="C#" Inherits="Report_ReportSchList" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Report schedules</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager" />
        <h2><asp:Localize ID="Localize1" runat="server" Text="Report schedules" /></h2>
        <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="ReportSchList" />
        <radC:RadGrid ID="RadGrid1" runat="server" OnNeedDataSource="RadGrid1_NeedDataSource" OnDeleteCommand="RadGrid1_DeleteCommand">
            <MasterTableView DataKeyNames="rp_id" NoMasterRecordsText="No report schedules"><Columns>
                <radC:GridTemplateColumn UniqueName="rp_name" HeaderText="Name"><ItemTemplate><asp:HyperLink ID="L" runat="server" NavigateUrl='<%# "ReportSchWizard.aspx?action=modify&id=" + Eval("rp_id") %>' Text='<%# Eval("rp_name") %>' /></ItemTemplate></radC:GridTemplateColumn>
                <radC:GridBoundColumn DataField="rp_desc" UniqueName="rp_desc" HeaderText="Description" />
                <radC:GridBoundColumn DataField="rp_sensorname" UniqueName="rp_sensorname" HeaderText="Sensor" />
                <radC:GridBoundColumn DataField="rp_report" UniqueName="rp_report" HeaderText="Report" />
                <radC:GridTemplateColumn UniqueName="rp_type" HeaderText="Term"><ItemTemplate><%# GetReportType((int)Eval("rp_type")) %></ItemTemplate></radC:GridTemplateColumn>
                <radC:GridTemplateColumn UniqueName="rp_doc" HeaderText="Document"><ItemTemplate><%# GetDocType((int)Eval("rp_doc")) %></ItemTemplate></radC:GridTemplateColumn>
                <radC:GridButtonColumn UniqueName="DeleteColumn" CommandName="Delete" ButtonType="LinkButton" Text="Delete" ConfirmText="Delete this schedule?" />
            </Columns></MasterTableView>
        </radC:RadGrid>
        <asp:Button ID="AddButton" runat="server" Text="Add" OnClientClick="location.href='ReportSchWizard.aspx?action=new'; return false;" />
    </form>
</body>
</html>
