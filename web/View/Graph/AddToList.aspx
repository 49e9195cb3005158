<%@ Page Language="C#" Inherits="View_Graph_AddToList" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Save as graph</title></head>
<body>
<form id="form1" runat="server">
 <h3>Save the chosen counters as a graph</h3>
 Name <asp:TextBox ID="TextBoxName" runat="server" MaxLength="64" />
 <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="TextBoxName" ErrorMessage="A name is needed." /><br />
 Description <asp:TextBox ID="TextBoxDesc" runat="server" MaxLength="255" /><br />
 <asp:Button ID="ApplyButton" runat="server" Text="Save" OnClick="ApplyButton_Click" />
 <asp:Button ID="CancelButton" runat="server" Text="Cancel" CausesValidation="false" OnClick="CancelButton_Click" />
 <rad:RadAjaxManager ID="RadAjaxManager1" runat="server" />
 <% if (IsPostBack) { %><script type="text/javascript">window.close();</script><% } %>
</form>
</body>
</html>
