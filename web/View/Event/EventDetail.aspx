<%@ Page Language="C#" Inherits="View_Event_EventDetail" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<html>
<head runat="server"><title>Event detail</title></head>
<body>
    <form id="form1" runat="server">
        <h3>Event detail</h3>
        <uc:HelpButton ID="HelpButtonControl1" runat="server" HelpIndex="EventDetail" />
        <table>
            <tr><td>Log</td><td><asp:Label ID="LabelLog" runat="server" /></td></tr>
            <tr><td>Date and time</td><td><asp:Label ID="LabelDateTime" runat="server" /></td></tr>
            <tr><td>Source</td><td><asp:Label ID="LabelSource" runat="server" /></td></tr>
            <tr><td>Category</td><td><asp:Label ID="LabelCategory" runat="server" /></td></tr>
            <tr><td>Type</td><td><asp:Image ID="EventImage" runat="server" /> <asp:Label ID="LabelEventType" runat="server" /></td></tr>
            <tr><td>User</td><td><asp:Label ID="LabelUser" runat="server" /></td></tr>
            <tr><td>Computer</td><td><asp:Label ID="LabelComputer" runat="server" /></td></tr>
            <tr><td>Description</td><td><asp:Label ID="LabelDescription" runat="server" /></td></tr>
        </table>
        <asp:Button ID="ListButton" runat="server" Text="Back to list" UseSubmitBehavior="false" OnClientClick="location.href = 'Events.aspx' + location.search; return false;" />
    </form>
</body>
</html>
