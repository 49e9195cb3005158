<%@ Page Language="C#" Inherits="Sensor_MonitoringInfo" %>
<html>
<head runat="server"><title>Monitoring items</title></head>
<body>
    <form id="form1" runat="server">
        <p>No sensor was given.</p>
    </form>
</body>
</html>
