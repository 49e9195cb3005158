<%@ Control Language="C#" Inherits="Common_SelectSensorControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<radC:RadTreeView ID="SensorTree" runat="server" CheckBoxes="true" ImagesBaseDir="~/Images/DeviceTree/" />
