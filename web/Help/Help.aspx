<%@ Page Language="C#" Inherits="Help_Help" %>
<%@ Register TagPrefix="radT" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Help</title></head>
<body>
    <form id="form1" runat="server">
        <radT:RadSplitter ID="RadSplitter1" runat="server" Width="100%" Height="560px">
            <radT:RadPane ID="LeftPane" runat="server" Width="240px">
                <radT:RadTreeView ID="ContentTreeView" runat="server" />
            </radT:RadPane>
            <radT:RadSplitBar ID="RadSplitBar1" runat="server" />
            <radT:RadPane ID="RightPane" runat="server" ContentUrl="HelpView.aspx" />
        </radT:RadSplitter>
    </form>
</body>
</html>
