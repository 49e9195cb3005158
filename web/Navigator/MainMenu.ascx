<%@ Control Language="C#" Inherits="Navigator_MainMenu" %>
<%@ Register TagPrefix="radM" Namespace="Telerik.WebControls" Assembly="Telerik.WebControls" %>
<radM:RadMenu ID="MainMenu" runat="server" Flow="Horizontal" />
