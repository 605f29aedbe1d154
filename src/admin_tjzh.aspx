<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin.aspx.cs" Inherits="admin_admin_tjzh" %>
<!DOCTYPE html>
<html>
<head><title>管理员帐号</title></head>
<body>
<form id="form1" runat="server">
用户名 <asp:TextBox ID="TextBox1" runat="server" />
密码 <asp:TextBox ID="TextBox2" runat="server" TextMode="Password" />
<asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="adminid" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="name" HeaderText="用户名" />
<asp:BoundField DataField="time" HeaderText="时间" />
<asp:HyperLinkField Text="修改密码" DataNavigateUrlFields="adminid" DataNavigateUrlFormatString="admin_xgzh.aspx?adminid={0}" />
</Columns>
</asp:GridView>
<asp:Button ID="Button2" runat="server" Text="删除" OnClick="Button2_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Pubs %>" SelectCommand="SELECT * FROM admin" />
</form>
</body>
</html>
