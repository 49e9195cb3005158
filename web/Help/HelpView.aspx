<%@ Page Language="C#" Inherits="Help_HelpView" %>
<html>
<head runat="server"><title>Help</title></head>
<body>
    <form id="form1" runat="server">
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    </form>
</body>
</html>
