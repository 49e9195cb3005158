<%@ Control Language="C#" Inherits="Help_HelpButtonControl" %>
<input type="button" class="helpButton" value="Help" onclick="window.open('<%= _helpUrl %>', 'Help', 'width=800,height=600,resizable=yes');" />
