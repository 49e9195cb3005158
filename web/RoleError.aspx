<%@ Page Language="C#" Inherits="RoleError" %>
<html>
<head runat="server"><title>Access denied</title></head>
<body>
    <form id="form1" runat="server">
        <h3><asp:Localize ID="Localize1" runat="server" Text="Your role does not allow this page." /></h3>
    </form>
</body>
</html>
