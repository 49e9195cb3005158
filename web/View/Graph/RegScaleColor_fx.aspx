<%@ Page Language="C#" Inherits="View_Graph_RegScaleColor_fx" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<%@ Register TagPrefix="uc" TagName="ColorPicker" Src="~/View/Graph/ColorPickerControl.ascx" %>
<html>
<head id="Head1" runat="server"><title>Line scale and colour</title></head>
<body>
<form id="form1" runat="server">
 <script type="text/javascript">
 function RefreshOpener() {
     if (window.opener && !window.opener.closed && window.opener.RefreshGraph) window.opener.RefreshGraph();
 }
 </script>
 <table>
  <tr><td>Counter</td><td><asp:Label ID="NameLabel" runat="server" /></td></tr>
  <tr><td>Unit</td><td><asp:Label ID="UnitLabel" runat="server" /></td></tr>
  <tr><td>Scale</td><td><rad:RadComboBox ID="ScaleComboBox" runat="server" Width="120px" /></td></tr>
  <tr><td>Colour</td><td><uc:ColorPicker ID="ColorPicker" runat="server" /></td></tr>
 </table>
 <asp:Button ID="ApplyButton" runat="server" Text="Apply" OnClick="ApplyButton_Click" />
 <asp:Button ID="CancelButton" runat="server" Text="Cancel" UseSubmitBehavior="false" OnClientClick="window.close(); return false;" />
 <% if (IsPostBack && Request.Browser.Browser != "Firefox") { %>
 <script type="text/javascript">RefreshOpener(); window.close();</script>
 <% } %>
</form>
</body>
</html>
