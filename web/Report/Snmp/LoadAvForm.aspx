<%@ Page Language="C#" Inherits="Report_Snmp_LoadAvForm" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="SelectSensor" Src="~/Common/SelectSensorControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>Load average report</title></head>
<body>
    <form id="form1" runat="server">
        <h2><asp:Localize ID="Localize1" runat="server" Text="Load average report" /></h2>
        <uc:SelectSensor ID="SelectSensorControl1" runat="server" />
        <p>
            <asp:RadioButton ID="ReportTypeButton1" runat="server" GroupName="ReportType" Text="Daily" Checked="true" />
            <asp:RadioButton ID="ReportTypeButton2" runat="server" GroupName="ReportType" Text="Weekly" />
            <asp:RadioButton ID="ReportTypeButton3" runat="server" GroupName="ReportType" Text="Monthly" />
        </p>
        <p>Begin: <radC:RadDatePicker ID="BeginDate" runat="server" /></p>
        <asp:Button ID="PrevButton" runat="server" Text="Back" OnClick="PrevButton_Click" CausesValidation="false" />
        <asp:Button ID="OkButton" runat="server" Text="Show report" OnClick="OkButton_Click" />
    </form>
</body>
</html>
