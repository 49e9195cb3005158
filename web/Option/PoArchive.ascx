<%@ Control Language="C#" Inherits="Option_PoArchive" %>
<h3><asp:Image ID="Image2" runat="server" ImageUrl="~/Images/Admin/archive_32.gif" /> <asp:Localize ID="Localize4" runat="server" Text="Archive" /></h3>
<p><asp:Localize ID="Localize1" runat="server" Text="How long collected data is kept before the monitoring service archives it." /></p>
<asp:Localize ID="Localize2" runat="server" Text="Keep data for" /> <asp:TextBox ID="ArchiveFor" runat="server" Columns="5" MaxLength="200" /> <asp:Localize ID="Localize3" runat="server" Text="days" />
<br /><asp:Button ID="Apply" runat="server" Text="Apply" OnClick="Apply_Click" ValidationGroup="PoArchive" />
