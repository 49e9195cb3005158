<%@ Page Language="C#" Inherits="Navigator_DeviceTree" %>
<%@ Register TagPrefix="radT" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<html>
<head runat="server">
    <title>Devices</title>
    <script type="text/javascript">
        // Node values are "type|id|defined": root, folder, device, or sensor (defined = plugin name).
        function NodeInfo(node) { var p = node.Value.split('|'); return { type: p[0], id: p[1], plugin: p[2], text: node.Text }; }
        function OpenPage(url) { window.open(url, 'MidPane'); }
        function Ajax(arg) { RadAjaxManager1.AjaxRequest(arg); }
        var current = null;

        function TreeView_Click(node) {
            var n = NodeInfo(node);
            if (n.type == 'folder') OpenPage('../Device/FolderInfo.aspx?id=' + n.id);
            else if (n.type == 'device') OpenPage('../Device/DeviceInfo.aspx?id=' + n.id);
            else if (n.type == 'sensor') OpenPage('../Sensor/SensorInfo.aspx?id=' + n.id);
            return true;
        }

        function TreeView_ContextMenu(node, e) {
            current = NodeInfo(node);
            var menu = { root: RootMenu, folder: FolderMenu, device: DeviceMenu }[current.type];
            if (current.type == 'sensor') menu = (current.plugin == 'Windows') ? WmiSensorMenu : SensorMenu;
            menu.Show(e);
        }

        function Menu_Click(item) {
            var n = current, v = item.Value;
            if (v == 'NewFolder') OpenPage('../Device/FolderInfo.aspx?new=true&parent=' + n.id);
            else if (v == 'NewDevice') OpenPage('../Device/DeviceInfo.aspx?new=true&parent=' + n.id);
            else if (v.indexOf('NewSensor_') == 0) Ajax(v.substring(10));
            else if (v == 'DeleteFolder' || v == 'DeleteDevice') { if (confirm('Delete "' + n.text + '" and everything under it?')) Ajax('DeleteDevice'); }
            else if (v == 'DeleteSensor') { if (confirm('Delete the sensor "' + n.text + '"?')) Ajax('DeleteSensor'); }
            else if (v == 'MonitoringOn' || v == 'MonitoringOff') Ajax('UpdateMonitorFlag' + v.substring(10) + '|' + n.type + '|' + n.id);
            else if (v == 'Refresh') Ajax('RefreshAll');
            else if (v == 'Settings') OpenPage('../Sensor/SensorInfo.aspx?id=' + n.id);
            else if (v == 'Items') OpenPage('../Sensor/MonitoringInfo.aspx?id=' + n.id + '&name=' + encodeURIComponent(n.text));
            else if (v == 'AddCounters') OpenPage('../Sensor/Wmi/AddCounters.aspx?id=' + n.id + '&name=' + encodeURIComponent(n.text));
            else if (v == 'Rules') OpenPage('../Sensor/Rule/ProblemAnalysis.aspx?id=' + n.id + '&name=' + encodeURIComponent(n.text));
            else if (v == 'Graph') OpenPage('../View/Graph/SensorGraph.aspx?id=' + n.id);
            else if (v == 'Reports') OpenPage('../Report/SensorReport.aspx?id=' + n.id + '&sensor=' + encodeURIComponent(n.text));
            else if (v == 'Problems') OpenPage('../View/Problem/Problems.aspx?type=' + n.type + '&id=' + n.id);
            else if (v == 'Events') OpenPage('../View/Event/Events.aspx?type=' + n.type + '&id=' + n.id);
            else if (v == 'ActionLog') OpenPage('../View/ActionLog/ActionLogs.aspx?type=' + n.type + '&id=' + n.id);
            return false;
        }

        // After a sensor was added the page comes back with its id (or "no_sensor" when the licence refuses).
        window.onload = function () {
            var p = document.getElementById('CallbackParam');
            if (p.value == 'no_sensor') alert('The sensor licence does not allow another sensor.');
            else if (p.value != '') OpenPage('../Sensor/SensorInfo.aspx?id=' + p.value);
            p.value = '';
        };
    </script>
</head>
<body>
    <form id="form1" runat="server">
        <radT:RadAjaxManager ID="RadAjaxManager1" runat="server" OnAjaxRequest="RadAjaxManager1_AjaxRequest" />
        <asp:TextBox ID="CallbackParam" runat="server" style="display:none" />
        <radT:RadTreeView ID="TreeView" runat="server" ImagesBaseDir="~/Images/DeviceTree/" OnNodeDrop="TreeView_NodeDrop"
            BeforeClientClick="TreeView_Click" OnClientContextMenu="TreeView_ContextMenu" />
        <radT:RadMenu ID="RootMenu" runat="server" IsContext="true" Flow="Vertical" OnClientItemClicked="Menu_Click">
            <Items>
                <radT:RadMenuItem Text="New folder" Value="NewFolder" />
                <radT:RadMenuItem Text="New device" Value="NewDevice" />
                <radT:RadMenuItem Value="Separator1" IsSeparator="true" />
                <radT:RadMenuItem Text="Monitoring" Value="Monitoring">
                    <Items>
                        <radT:RadMenuItem Text="On" Value="MonitoringOn" />
                        <radT:RadMenuItem Text="Off" Value="MonitoringOff" />
                    </Items>
                </radT:RadMenuItem>
                <radT:RadMenuItem Text="Refresh" Value="Refresh" />
            </Items>
        </radT:RadMenu>
        <radT:RadMenu ID="FolderMenu" runat="server" IsContext="true" Flow="Vertical" OnClientItemClicked="Menu_Click">
            <Items>
                <radT:RadMenuItem Text="New folder" Value="NewFolder" />
                <radT:RadMenuItem Text="New device" Value="NewDevice" />
                <radT:RadMenuItem Value="Separator1" IsSeparator="true" />
                <radT:RadMenuItem Text="Monitoring" Value="Monitoring">
                    <Items>
                        <radT:RadMenuItem Text="On" Value="MonitoringOn" />
                        <radT:RadMenuItem Text="Off" Value="MonitoringOff" />
                    </Items>
                </radT:RadMenuItem>
                <radT:RadMenuItem Text="Problems" Value="Problems" />
                <radT:RadMenuItem Text="Events" Value="Events" />
                <radT:RadMenuItem Text="Action log" Value="ActionLog" />
                <radT:RadMenuItem Text="Delete folder" Value="DeleteFolder" />
            </Items>
        </radT:RadMenu>
        <radT:RadMenu ID="DeviceMenu" runat="server" IsContext="true" Flow="Vertical" OnClientItemClicked="Menu_Click">
            <Items>
                <radT:RadMenuItem Value="Separator1" IsSeparator="true" />
                <radT:RadMenuItem ID="RadMenuItem1" Text="Monitoring" Value="Monitoring">
                    <Items>
                        <radT:RadMenuItem Text="On" Value="MonitoringOn" />
                        <radT:RadMenuItem Text="Off" Value="MonitoringOff" />
                    </Items>
                </radT:RadMenuItem>
                <radT:RadMenuItem Value="Separator2" IsSeparator="true" />
                <radT:RadMenuItem Text="Problems" Value="Problems" />
                <radT:RadMenuItem Text="Events" Value="Events" />
                <radT:RadMenuItem Text="Action log" Value="ActionLog" />
                <radT:RadMenuItem Text="Delete device" Value="DeleteDevice" />
            </Items>
        </radT:RadMenu>
        <radT:RadMenu ID="SensorMenu" runat="server" IsContext="true" Flow="Vertical" OnClientItemClicked="Menu_Click">
            <Items>
                <radT:RadMenuItem Text="Settings" Value="Settings" />
                <radT:RadMenuItem Text="Monitoring items" Value="Items" />
                <radT:RadMenuItem Text="Rules" Value="Rules" />
                <radT:RadMenuItem Text="Graph" Value="Graph" />
                <radT:RadMenuItem Text="Reports" Value="Reports" />
                <radT:RadMenuItem Text="Problems" Value="Problems" />
                <radT:RadMenuItem Text="Events" Value="Events" />
                <radT:RadMenuItem Text="Action log" Value="ActionLog" />
                <radT:RadMenuItem Value="Separator1" IsSeparator="true" />
                <radT:RadMenuItem Text="Delete sensor" Value="DeleteSensor" />
            </Items>
        </radT:RadMenu>
        <radT:RadMenu ID="WmiSensorMenu" runat="server" IsContext="true" Flow="Vertical" OnClientItemClicked="Menu_Click">
            <Items>
                <radT:RadMenuItem Text="Settings" Value="Settings" />
                <radT:RadMenuItem Text="Monitoring items" Value="Items" />
                <radT:RadMenuItem Text="Add counters" Value="AddCounters" />
                <radT:RadMenuItem Text="Rules" Value="Rules" />
                <radT:RadMenuItem Text="Graph" Value="Graph" />
                <radT:RadMenuItem Text="Reports" Value="Reports" />
                <radT:RadMenuItem Text="Problems" Value="Problems" />
                <radT:RadMenuItem Text="Events" Value="Events" />
                <radT:RadMenuItem Text="Action log" Value="ActionLog" />
                <radT:RadMenuItem Value="Separator1" IsSeparator="true" />
                <radT:RadMenuItem Text="Delete sensor" Value="DeleteSensor" />
            </Items>
        </radT:RadMenu>
    </form>
</body>
</html>
