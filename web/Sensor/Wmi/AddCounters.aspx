<%@ Page Language="C#" Inherits="Sensor_Wmi_AddCounters" %>
<%@ Register TagPrefix="radG" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server"><title>Add monitoring items</title></head>
<body>
    <form id="form1" runat="server">
        <radG:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <h3><asp:Image ID="SensorImage" runat="server" /> Add monitoring items: <asp:Label ID="SensorLabel" runat="server" /></h3>
        <p>Tick the items to monitor and press OK.</p>
        <table>
            <tr valign="top">
                <td><radG:RadTreeView ID="CatalogTreeView" runat="server" CheckBoxes="true" ImagesBaseDir="~/Images/" OnNodeClick="CatalogTreeView_NodeClick" /></td>
                <td>
                    <radG:RadGrid ID="PropGrid" runat="server" OnNeedDataSource="PropGrid_NeedDataSource">
                        <MasterTableView>
                            <Columns>
                                <radG:GridBoundColumn DataField="Name" UniqueName="Name" HeaderText="Property" />
                                <radG:GridBoundColumn DataField="Value" UniqueName="Value" HeaderText="Value" />
                            </Columns>
                        </MasterTableView>
                    </radG:RadGrid>
                </td>
            </tr>
        </table>
        <asp:Button ID="OKButton" runat="server" Text="OK" Enabled="false" OnClick="OKButton_Click" />
        <input type="button" value="Cancel" onclick="location.href='../MonitoringInfo.aspx' + location.search;" />
        <script type="text/javascript">
            // The live instances are read from the device once the page has shown.
            if (!document.getElementById('CatalogTreeView_s') || document.getElementById('CatalogTreeView_s').parentNode.getElementsByTagName('LI').length == 0)
                window.onload = function () { RadAjaxManager1.AjaxRequest('LoadCatalog'); };
        </script>
    </form>
</body>
</html>
