<%@ Page Language="C#" Inherits="View_Graph_RegAddCounter_fx" %>
<%@ Register TagPrefix="uc" TagName="SelectSensorCounter" Src="~/Common/SelectSensorCounterControl.ascx" %>
<html>
<head runat="server"><title>Add counters</title></head>
<body>
<form id="form1" runat="server">
 <script type="text/javascript">
 function RefreshOpener() {
     if (window.opener && !window.opener.closed && window.opener.RefreshGraph) window.opener.RefreshGraph();
 }
 </script>
 <h3>Add counters to the graph</h3>
 <uc:SelectSensorCounter ID="SelectSensorCounter" runat="server" />
 <asp:Button ID="ApplyButton" runat="server" Text="Add" OnClick="ApplyButton_Click" />
 <input type="button" value="Close" onclick="window.close();" />
 <% if (IsPostBack && Request.Form["ApplyButton"] != null && Request.Browser.Browser != "Firefox") { %>
 <script type="text/javascript">RefreshOpener(); window.close();</script>
 <% } %>
</form>
</body>
</html>
