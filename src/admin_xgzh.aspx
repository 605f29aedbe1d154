<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_admin_xgzh.aspx.cs" Inherits="admin_admin_xgzh" %>
<!DOCTYPE html>
<html>
<head><title>修改密码</title></head>
<body>
<form id="form1" runat="server">
新密码 <asp:TextBox ID="TextBox1" runat="server" TextMode="Password" />
<asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" />
</form>
</body>
</html>
