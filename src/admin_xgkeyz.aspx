<%@ Page Language="C#" AutoEventWireup="true" CodeFile="xgkeyz.aspx.cs" Inherits="admin_admin_xgkeyz" %>
<!DOCTYPE html>
<html>
<head><title>修改关键字</title></head>
<body>
<form id="form1" runat="server">
关键字 <asp:TextBox ID="TextBox1" runat="server" />
置顶 <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
<asp:Button ID="Button1" runat="server" Text="修改" OnClick="Button1_Click" />
</form>
</body>
</html>
