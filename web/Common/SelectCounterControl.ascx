<%@ Control Language="C#" Inherits="Common_SelectCounterControl" %>
<%@ Register TagPrefix="radT" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<radT:RadTreeView ID="CounterTree" runat="server" ImagesBaseDir="~/Images/" />
