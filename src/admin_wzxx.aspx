<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_wzxx.aspx.cs" Inherits="admin_admin_wzxx" %>
<!DOCTYPE html>
<html>
<head><title>网站信息</title></head>
<body>
<form id="form1" runat="server">
网站名称 <asp:TextBox ID="TextBox1" runat="server" /><br />
网址 <asp:TextBox ID="TextBox2" runat="server" /><br />
备案号 <asp:TextBox ID="TextBox3" runat="server" /><br />
关键字 <asp:TextBox ID="TextBox4" runat="server" /><br />
网站简介 <asp:TextBox ID="TextBox5" runat="server" TextMode="MultiLine" /><br />
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="清空" OnClick="Button2_Click" />
</form>
</body>
</html>
