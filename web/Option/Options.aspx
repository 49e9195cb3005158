<%@ Page Language="C#" Inherits="Option_Options" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="RoleManager" Src="~/Admin/WsUser/RoleManager.ascx" %>
<%@ Register TagPrefix="po" TagName="PoEmail" Src="~/Option/PoEmail.ascx" %>
<%@ Register TagPrefix="po" TagName="PoSms" Src="~/Option/PoSms.ascx" %>
<%@ Register TagPrefix="po" TagName="PoArchive" Src="~/Option/PoArchive.ascx" %>
<%@ Register TagPrefix="po" TagName="PoSchedule" Src="~/Option/PoSchedule.ascx" %>
<%@ Register TagPrefix="po" TagName="PoUnitChange" Src="~/Option/PoUnitChange.ascx" %>
<html>
<head runat="server"><title>Options</title></head>
<body>
    <form id="form1" runat="server">
        <uc:RoleManager ID="RoleManager1" runat="server" NeedRole="Admin|Manager|Viewer" />
        <h2><asp:Image ID="Image1" runat="server" ImageUrl="~/Images/Admin/option_32.gif" /> <asp:Localize ID="Localize1" runat="server" Text="Options" /></h2>
        <radG:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radG:Tab ID="Tab1" runat="server" Text="E-mail" PageViewID="PageView1" />
            <radG:Tab ID="Tab2" runat="server" Text="SMS" PageViewID="PageView2" />
            <radG:Tab ID="Tab3" runat="server" Text="Archive" PageViewID="PageView3" />
            <radG:Tab ID="Tab4" runat="server" Text="Maintenance windows" PageViewID="PageView4" />
            <radG:Tab ID="Tab5" runat="server" Text="Unit conversions" PageViewID="PageView5" />
        </radG:RadTabStrip>
        <radG:RadMultiPage ID="RadMultiPage1" runat="server">
            <radG:PageView ID="PageView1" runat="server"><po:PoEmail ID="PoEmail1" runat="server" /></radG:PageView>
            <radG:PageView ID="PageView2" runat="server"><po:PoSms ID="PoSms1" runat="server" /></radG:PageView>
            <radG:PageView ID="PageView3" runat="server"><po:PoArchive ID="PoArchive1" runat="server" /></radG:PageView>
            <radG:PageView ID="PageView4" runat="server"><po:PoSchedule ID="PoSchedule1" runat="server" /></radG:PageView>
            <radG:PageView ID="PageView5" runat="server"><po:PoUnitChange ID="PoUnitChange1" runat="server" /></radG:PageView>
        </radG:RadMultiPage>
    </form>
</body>
</html>
