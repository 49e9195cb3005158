<%@ Page Language="C#" Inherits="Report_InetPro_RttReport" %>
<html>
<head id="Head1" runat="server"><title>Performance counter report</title></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Localize ID="Localize1" runat="server" Text="Performance counter report" /></h2>
        <p><asp:Localize ID="Localize2" runat="server" Text="Term:" /> <asp:Label ID="LabelTerm" runat="server" /></p>
        <asp:PlaceHolder ID="PlaceHolder1" runat="server" />
    </form>
</body>
</html>
