<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_admin_tjyouqing.aspx.cs" Inherits="admin_admin_tjyouqing" %>
<!DOCTYPE html>
<html>
<head><title>添加友情链接</title></head>
<body>
<form id="form1" runat="server">
名称 <asp:TextBox ID="TextBox1" runat="server" /><br />
链接 <asp:TextBox ID="TextBox2" runat="server" /><br />
图片 <asp:TextBox ID="TextBox3" runat="server" /><br />
图片链接 <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
置顶 <asp:RadioButtonList ID="RadioButtonList2" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
<asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="清空" OnClick="Button2_Click" />
</form>
</body>
</html>
