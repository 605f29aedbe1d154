<%@ Page Language="C#" AutoEventWireup="true" CodeFile="yanzhengma.aspx.cs" Inherits="admin_yanzhengma" %>
