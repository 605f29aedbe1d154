<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_login.aspx.cs" Inherits="admin_admin_login" %>
<!DOCTYPE html>
<html>
<head runat="server"><title>登录</title></head>
<body>
<form id="form1" runat="server">
用户名 <asp:TextBox ID="TextBox1" runat="server" /><br />
密码 <asp:TextBox ID="TextBox2" runat="server" TextMode="Password" /><br />
验证码 <asp:TextBox ID="TextBox3" runat="server" /> <img src="yanzhengma.aspx" alt="验证码" /><br />
<asp:Button ID="Button1" runat="server" Text="登录" OnClick="Button1_Click" />
</form>
</body>
</html>
