<%@ Control Language="C#" Inherits="Common_SelectSensorCounterControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<rad:RadTreeView ID="SensorCounterTree" runat="server" CheckBoxes="true" ImagesBaseDir="~/Images/" OnNodeExpand="SensorCounterTree_NodeExpand" />
