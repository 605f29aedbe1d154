<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_admin_ad.aspx.cs" Inherits="admin_admin_ad" %>
<!DOCTYPE html>
<html>
<head><title>广告</title></head>
<body>
<form id="form1" runat="server">
logo <asp:TextBox ID="TextBox1" runat="server" /><br />
banner1 <asp:TextBox ID="TextBox2" runat="server" /><br />
banner2 <asp:TextBox ID="TextBox3" runat="server" /><br />
banner3 <asp:TextBox ID="TextBox4" runat="server" /><br />
banner4 <asp:TextBox ID="TextBox5" runat="server" /><br />
banner5 <asp:TextBox ID="TextBox6" runat="server" /><br />
banner6 <asp:TextBox ID="TextBox7" runat="server" /><br />
<asp:Button ID="Button1" runat="server" Text="保存" OnClick="Button1_Click" />
</form>
</body>
</html>
