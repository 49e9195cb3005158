<%@ Page Language="C#" Inherits="Option_OptionsEn" %>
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
        <h2>Options</h2>
        <po:PoEmail ID="PoEmail1" runat="server" />
        <po:PoArchive ID="PoArchive1" runat="server" />
        <po:PoSchedule ID="PoSchedule1" runat="server" />
        <po:PoUnitChange ID="PoUnitChange1" runat="server" />
    </form>
</body>
</html>
