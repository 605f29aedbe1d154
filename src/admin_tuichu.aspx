<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_tuichu.aspx.cs" Inherits="admin_admin_tuichu" %>
