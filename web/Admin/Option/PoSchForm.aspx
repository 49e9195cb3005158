<%@ Page Language="C#" Inherits="ASP.Admin_Option_PoSchForm" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<html>
<head runat="server"><title>Maintenance window</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin" />
        <asp:XmlDataSource ID="XmlDataSource1" runat="server" DataFile="~/App_Data/days.xml" XPath="days/day" />
        <radG:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radG:Tab ID="Tab1" runat="server" Text="Maintenance window" PageViewID="PageView1" />
        </radG:RadTabStrip>
        <radG:RadMultiPage ID="RadMultiPage1" runat="server">
            <radG:PageView ID="PageView1" runat="server">
                <table>
                    <tr><td><asp:Localize ID="Localize3" runat="server" Text="Repeat" /></td>
                        <td><radG:RadComboBox ID="TypeComboBox" runat="server" DataSourceID="XmlDataSource1" DataTextField="text" DataValueField="value"
                            AutoPostBack="true" OnSelectedIndexChanged="TypeComboBox_SelectedIndexChanged" /></td></tr>
                    <tr><td><asp:Localize ID="Localize4" runat="server" Text="From" /></td>
                        <td><radG:RadComboBox ID="BeginComboBox" runat="server" /> <radG:RadTimePicker ID="BeginTimePicker" runat="server" /></td></tr>
                    <tr><td><asp:Localize ID="Localize1" runat="server" Text="To" /></td>
                        <td><radG:RadComboBox ID="EndComboBox" runat="server" /> <radG:RadTimePicker ID="EndTimePicker" runat="server" /></td></tr>
                </table>
            </radG:PageView>
        </radG:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="OK" OnClick="ApplyButton_Click" />
        <asp:Button ID="CancelButton" runat="server" Text="Cancel" OnClientClick="if (window.opener) window.close(); else history.back(); return false;" />
    </form>
<% if (IsPostBack && Request.Form["ApplyButton"] != null && IsValid) { %>
    <script type="text/javascript">
        if (window.opener) { window.opener.location.href = window.opener.location.href; window.close(); }
        else { location.href = "<%= ResolveUrl("~/Option/Options.aspx") %>"; }
    </script>
<% } %>
</body>
</html>
