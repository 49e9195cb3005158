<%@ Page Language="C#" AutoEventWireup="true" 
Inherits="_Default" Theme="BL"
%>

<%@ Register TagPrefix="uc" tagname="MainMenu" src="~/Navigator/MainMenu.ascx" %>
<%@ Register TagPrefix="radWC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>


<html>
<head runat="server">
    <title>示範合作社理監事系統管理平台</title>
    
    
</head>
<body>
    <form id="form1" runat="server">
        <div>
            <radWC:RadSplitter ID="RadSplitter1" runat="server" Height="100%" Width="100%"
               Orientation="Horizontal">
                <radWC:RadPane ID="TopPane" runat="server" Scrolling="none" Height="91px" >
                <table width="100%" class="rpTitle">
                    <tr>
                        <td  align="center" colspan="2">
                           示範合作社理監事系統管理平台</td>
                    </tr>
                    <tr>
                    
                        <td width="75%">
                            <uc:MainMenu ID="MainMenu1" runat="server" /><asp:Label ID="LabelUser" runat="server"></asp:Label></td>
                        <td width="25%" align="right">
                               <asp:Localize ID="Localize1" runat="server" EnableViewState="False" 
                                Text="<%$ Resources:BL_Library, TopMannu_myNote %>"></asp:Localize>
                            <img src="Images/separator.gif" alt="|" />
                              <asp:Localize ID="Localize2" runat="server" EnableViewState="False" 
                                Text="<%$ Resources:BL_Library, TopMannu_Logout %>"></asp:Localize>
                            <img src="Images/separator.gif" alt="|" />
                        </td>
                    </tr>
                </table>
                </radWC:RadPane>
                <radWC:RadSplitBar ID="RadSplitBar1" runat="server" CollapseMode="None" 
                    TargetPaneID="TopPane" Height="0px">
                </radWC:RadSplitBar>
                <radWC:RadPane ID="LeftPane" runat="server" Height="200px" ContentUrl="Navigator/DeviceTree.aspx">
                    &nbsp;
                </radWC:RadPane>
                <radWC:RadSplitBar ID="RadSplitBar2" runat="server" CollapseMode="None" 
                    TargetPaneID="RightPane">
                </radWC:RadSplitBar>
                <radWC:RadPane ID="RightPane" runat="server">
                    <radWC:RadSplitter ID="InnerSplitter" runat="server">
                        <radWC:RadPane ID="MidPane" runat="server" Scrolling="None">
                        
                       　<iframe name="MidPane" width="100%" style="HEIGHT: 96%; overflow:auto" frameborder="0"></iframe>
                           
                        </radWC:RadPane>
                        <radWC:RadPane ID="InfoPane" runat="server">
                        </radWC:RadPane>
                    </radWC:RadSplitter>
                </radWC:RadPane>
            </radWC:RadSplitter>
        </div>
    </form>
</body>
</html>
