<%@ Control Language="C#" Inherits="Common_SelectCounterControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<rad:RadTreeView ID="CounterTree" runat="server" ImagesBaseDir="~/Images/" />
