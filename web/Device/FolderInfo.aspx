<%@ Page Language="C#" Inherits="Device_FolderInfo" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="uc" TagName="HelpButton" Src="~/Help/HelpButtonControl.ascx" %>
<%@ Register TagPrefix="radT" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server">
    <title>Folder</title>
    <script type="text/javascript">
        // Tells the device tree (frame LeftPane of the main frame) what changed.
        function TreeAjax(arg) { try { parent.frames['LeftPane'].Ajax(arg); } catch (e) { } }
        function PostProcessForCreate(parentId) { TreeAjax('RefreshFolderWithChild|' + parentId); }
        function PostProcessForUpdate(folderId) { TreeAjax('RefreshFolder|' + folderId); }
    </script>
</head>
<body onload="<%= _onloadFunction %>">
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h3><asp:Label ID="TitleLabel" runat="server" /> <uc:HelpButton ID="HelpButton" runat="server" HelpIndex="FolderInfo" /></h3>
        <radT:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radT:Tab ID="Tab1" runat="server" Text="General" PageViewID="PageView1" />
        </radT:RadTabStrip>
        <radT:RadMultiPage ID="RadMultiPage1" runat="server">
            <radT:PageView ID="PageView1" runat="server">
                <asp:Localize ID="Localize1" runat="server" Text="Folder name" />
                <asp:TextBox ID="FolderTextBox" runat="server" MaxLength="64" />
                <asp:RequiredFieldValidator ID="RequiredFieldValidator1" runat="server" ControlToValidate="FolderTextBox" Text="*" />
                <asp:Label ID="ErrorLabel" runat="server" ForeColor="Red" Visible="false" />
            </radT:PageView>
        </radT:RadMultiPage>
        <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
    </form>
</body>
</html>
