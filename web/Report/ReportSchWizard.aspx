<%@ Page Language="C#" Inherits="Report_ReportSchWizard" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="SelectSensor" Src="~/Common/SelectSensorControl.ascx" %>
<html>
<head runat="server"><title>Report schedule</title></head>
<body>
    <form id="form1" runat="server">
        <h2>Report schedule</h2>
        <radC:RadTabStrip ID="RadTabStrip1" runat="server" MultiPageID="RadMultiPage1" SelectedIndex="0">
            <radC:Tab ID="Tab1" runat="server" Text="1. Name" PageViewID="PageView1" />
            <radC:Tab ID="Tab2" runat="server" Text="2. Report" PageViewID="PageView2" Enabled="false" />
            <radC:Tab ID="Tab3" runat="server" Text="3. Sensors and term" PageViewID="PageView3" Enabled="false" />
            <radC:Tab ID="Tab4" runat="server" Text="4. Recipients" PageViewID="PageView4" Enabled="false" />
        </radC:RadTabStrip>
        <radC:RadMultiPage ID="RadMultiPage1" runat="server" SelectedIndex="0">
            <radC:PageView ID="PageView1" runat="server">
                <p>Name: <asp:TextBox ID="TextBoxName" runat="server" MaxLength="50" />
                    <asp:RequiredFieldValidator ID="NameValidator" runat="server" ControlToValidate="TextBoxName" Text="*" /></p>
                <p>Description: <asp:TextBox ID="TextBoxDesc" runat="server" MaxLength="100" /></p>
                <asp:Button ID="ButtonNext1" runat="server" Text="Next" OnClick="ButtonNext1_Click" />
            </radC:PageView>
            <radC:PageView ID="PageView2" runat="server">
                <p>Sensor type: <radC:RadComboBox ID="RadComboBoxSensor" runat="server" AutoPostBack="true" OnSelectedIndexChanged="RadComboBoxSensor_SelectedIndexChanged" /></p>
                <p>Report: <radC:RadComboBox ID="RadComboBoxReport" runat="server" /></p>
                <asp:Button ID="ButtonNext2" runat="server" Text="Next" OnClick="ButtonNext2_Click" />
            </radC:PageView>
            <radC:PageView ID="PageView3" runat="server">
                <uc:SelectSensor ID="SelectSensorControl1" runat="server" />
                <table>
                    <tr id="tablerow2" runat="server" visible="false">
                        <td>Log: <radC:RadComboBox ID="EventFileCombo" runat="server" /></td>
                        <td>Type: <radC:RadComboBox ID="EventTypeCombo" runat="server" /></td>
                    </tr>
                </table>
                <p>
                    <asp:RadioButton ID="ReportTypeButton1" runat="server" GroupName="ReportType" Text="Daily" Checked="true" />
                    <asp:RadioButton ID="ReportTypeButton2" runat="server" GroupName="ReportType" Text="Weekly" />
                    <asp:RadioButton ID="ReportTypeButton3" runat="server" GroupName="ReportType" Text="Monthly" />
                </p>
                <asp:Button ID="ButtonNext3" runat="server" Text="Next" OnClick="ButtonNext3_Click" />
            </radC:PageView>
            <radC:PageView ID="PageView4" runat="server">
                <p>Recipients: <radC:RadComboBox ID="RecvComboBox" runat="server" />
                    <asp:Button ID="AddButton" runat="server" Text="Add" OnClick="AddButton_Click" CausesValidation="false" />
                    <asp:Button ID="DelButton" runat="server" Text="Remove" OnClick="DelButton_Click" CausesValidation="false" /></p>
                <radC:RadTreeView ID="RecvList" runat="server" />
                <asp:Button ID="ButtonSubmit" runat="server" Text="Finish" OnClick="ButtonSubmit_Click" />
            </radC:PageView>
        </radC:RadMultiPage>
        <a href="ReportSchList.aspx">Back to the list</a>
    </form>
</body>
</html>
