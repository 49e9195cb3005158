<%@ Control Language="C#" Inherits="Common_SelectSensorControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<rad:RadTreeView ID="SensorTree" runat="server" CheckBoxes="true" ImagesBaseDir="~/Images/DeviceTree/" />
