<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_pinglun.aspx.cs" Inherits="admin_admin_pinglun" %>
<!DOCTYPE html>
<html>
<head><title>评论</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="name" HeaderText="评论人" />
<asp:BoundField DataField="neirong" HeaderText="内容" />
<asp:BoundField DataField="time" HeaderText="时间" />
</Columns>
</asp:GridView>
<asp:Button ID="Button1" runat="server" Text="删除" OnClick="Button1_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Pubs %>" SelectCommand="SELECT * FROM pinglun" />
</form>
</body>
</html>
