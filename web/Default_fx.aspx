<%@ Page Language="C#" Inherits="Default_fx" %>
<%@ Register TagPrefix="uc" TagName="MainMenu" Src="~/Navigator/MainMenu_fx.ascx" %>
<%@ Register TagPrefix="radWC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title></title></head>
<body>
    <form id="form1" runat="server">
        <radWC:RadSplitter ID="RadSplitter1" runat="server" Height="100%" Width="100%" Orientation="Horizontal">
            <radWC:RadPane ID="TopPane" runat="server" Scrolling="None" Height="91px">
                <table width="100%" class="rpTitle">
                    <tr>
                        <td width="75%"><uc:MainMenu runat="server" /><asp:Label ID="LabelUser" runat="server" /></td>
                        <td width="25%" align="right">
                            <asp:Localize ID="Localize1" runat="server" EnableViewState="False" Text="<%$ Resources:BL_Library, TopMannu_myNote %>" />
                            |
                            <asp:Localize ID="Localize2" runat="server" EnableViewState="False" Text="<%$ Resources:BL_Library, TopMannu_Logout %>" />
                        </td>
                    </tr>
                </table>
            </radWC:RadPane>
            <radWC:RadSplitBar ID="RadSplitBar1" runat="server" CollapseMode="None" TargetPaneID="TopPane" Height="0px" />
            <radWC:RadPane ID="LeftPane" runat="server" Height="200px" ContentUrl="Navigator/DeviceTree.aspx" />
            <radWC:RadSplitBar ID="RadSplitBar2" runat="server" CollapseMode="None" TargetPaneID="RightPane" />
            <radWC:RadPane ID="RightPane" runat="server">
                <radWC:RadSplitter ID="InnerSplitter" runat="server">
                    <radWC:RadPane ID="MidPane" runat="server" Scrolling="None">
                        <iframe name="MidPane" width="100%" style="height: 96%; overflow: auto" frameborder="0"></iframe>
                    </radWC:RadPane>
                    <radWC:RadPane ID="InfoPane" runat="server" />
                </radWC:RadSplitter>
            </radWC:RadPane>
        </radWC:RadSplitter>
    </form>
</body>
</html>
