<%@ Page Language="C#" Inherits="Admin_Option_ActionTmplForm" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Alert template</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h2><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/alerttmpl_32.gif" /> <asp:Localize ID="Localize2" runat="server" Text="New template" /></h2>
        <p><asp:Localize ID="Localize3" runat="server" /></p>
        <table>
            <tr><td>Name</td><td><asp:TextBox ID="TextBoxName" runat="server" MaxLength="64" /></td></tr>
            <tr><td>Description</td><td><asp:TextBox ID="TextBoxDesc" runat="server" MaxLength="255" Columns="50" /></td></tr>
            <tr><td>Script</td><td><asp:TextBox ID="TextBoxScript" runat="server" TextMode="MultiLine" Rows="12" Columns="70" /></td></tr>
        </table>
        <asp:Button ID="OkButton" runat="server" Text="OK" OnClick="OkButton_Click" />
        <input type="button" value="Cancel" onclick="location.href='ActionTemplates.aspx'" />
    </form>
</body>
</html>
