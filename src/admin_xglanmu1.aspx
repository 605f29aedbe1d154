<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_xglanmu1.aspx.cs" Inherits="admin_admin_xglanmu1" %>
<!DOCTYPE html>
<html>
<head><title>修改栏目</title></head>
<body>
<form id="form1" runat="server">
栏目名 <asp:TextBox ID="TextBox1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" /><br />
排序 <asp:TextBox ID="TextBox2" runat="server" />
<asp:Button ID="Button2" runat="server" Text="排序" OnClick="Button2_Click" />
</form>
</body>
</html>
