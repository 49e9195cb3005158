<%@ Page Language="C#" Inherits="Report_Common_PortTransReport" %>
<html>
<head id="Head1" runat="server"><title>Port traffic report</title></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Localize ID="Localize1" runat="server" Text="Port traffic report" /></h2>
        <p><asp:Localize ID="Localize2" runat="server" Text="Term:" /> <asp:Label ID="LabelTerm" runat="server" /></p>
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    </form>
</body>
</html>
