<%@ Page Language="C#" Inherits="Admin_Option_PoUnitForm" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<html>
<head runat="server"><title>Unit conversion</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin" />
        <asp:XmlDataSource ID="XmlUnit" runat="server" DataFile="~/App_Data/units.xml" XPath="units/unit" />
        <asp:XmlDataSource ID="XmlCalc" runat="server" DataFile="~/App_Data/operations.xml" XPath="operations/operation" />
        <radG:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radG:Tab ID="Tab1" runat="server" Text="Unit conversion" PageViewID="PageView1" />
        </radG:RadTabStrip>
        <radG:RadMultiPage ID="RadMultiPage1" runat="server">
            <radG:PageView ID="PageView1" runat="server">
                <table>
                    <tr><td><asp:Localize ID="Localize3" runat="server" Text="Unit" /></td>
                        <td><radG:RadComboBox ID="UnitComboBox" runat="server" DataSourceID="XmlUnit" DataTextField="name" DataValueField="name" /></td></tr>
                    <tr><td><asp:Localize ID="Localize4" runat="server" Text="Show as" /></td>
                        <td><radG:RadComboBox ID="ChangeUnitComboBox" runat="server" DataSourceID="XmlUnit" DataTextField="name" DataValueField="name" /></td></tr>
                    <tr><td><asp:Localize ID="Localize1" runat="server" Text="Operation" /></td>
                        <td><radG:RadComboBox ID="CalcComboBox" runat="server" DataSourceID="XmlCalc" DataTextField="text" DataValueField="value" /></td></tr>
                    <tr><td><asp:Localize ID="Localize2" runat="server" Text="Value" /></td>
                        <td><asp:TextBox ID="ValueTextBox" runat="server" />
                            <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="ValueTextBox" Text="*" />
                            <asp:CompareValidator ID="ValueValidator" runat="server" ControlToValidate="ValueTextBox" Operator="DataTypeCheck" Type="Double" Text="A number, please." /></td></tr>
                </table>
            </radG:PageView>
        </radG:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="OK" OnClick="ApplyButton_Click" />
        <asp:Button ID="CancelButton" runat="server" Text="Cancel" CausesValidation="false" OnClientClick="if (window.opener) window.close(); else history.back(); return false;" />
    </form>
<% if (IsPostBack && Request.Form["ApplyButton"] != null && IsValid) { %>
    <script type="text/javascript">
        if (window.opener) { window.opener.location.href = window.opener.location.href; window.close(); }
        else { location.href = "<%= ResolveUrl("~/Option/Options.aspx") %>"; }
    </script>
<% } %>
</body>
</html>
