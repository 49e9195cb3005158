<%@ Control Language="C#" Inherits="Common_SelectCounterControl" %>
<%@ Register TagPrefix="radC" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<radC:RadTreeView ID="CounterTree" runat="server" CheckBoxes="true" ImagesBaseDir="~/Images/DeviceTree/" />
