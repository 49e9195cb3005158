<%@ Control Language="C#" Inherits="View_Graph_ColorPickerControl" %>
<%@ Register TagPrefix="rad" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<rad:RadComboBox ID="ColorComboBox" runat="server" EnableViewState="false" />
<asp:TextBox ID="ColorTextBox" runat="server" style="display:none" />
