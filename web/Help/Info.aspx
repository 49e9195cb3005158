<%@ Page Language="C#" Inherits="Help_Info" %>
<html>
<head runat="server"><title>About</title></head>
<body>
    <form id="form1" runat="server">
        <h3><%= GlobalConfig.ApplicationName %> <%= GlobalConfig.ApplicationVersion %></h3>
        <p><asp:Localize ID="Localize1" runat="server" Text="Web console of the network and server monitoring service." /></p>
        <asp:LinkButton ID="LinkButton1" runat="server" Text="Licence" PostBackUrl="~/Admin/Option/License.aspx" />
        <asp:Panel ID="Panel1" runat="server">
            <asp:Localize ID="Localize2" runat="server" Text="Administrators register licence keys and manage users under Administration." />
        </asp:Panel>
    </form>
</body>
</html>
