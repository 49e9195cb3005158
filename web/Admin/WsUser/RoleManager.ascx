<%@ Control Language="C#" Inherits="Admin_WsUser_RoleManager" %>
