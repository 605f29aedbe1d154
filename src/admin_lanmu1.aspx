<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_lanmu1.aspx.cs" Inherits="admin_admin_lanmu1" %>
<!DOCTYPE html>
<html>
<head><title>栏目</title></head>
<body>
<form id="form1" runat="server">
栏目名 <asp:TextBox ID="TextBox1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="lanmu1id" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField DataTextField="name" HeaderText="栏目名" DataNavigateUrlFields="lanmu1id" DataNavigateUrlFormatString="admin_xglanmu1.aspx?lanmu1id={0}" />
<asp:BoundField DataField="paixu" HeaderText="排序" />
<asp:HyperLinkField Text="子栏目" DataNavigateUrlFields="lanmu1id" DataNavigateUrlFormatString="admin_lanmu2.aspx?lanmu1id={0}" />
</Columns>
</asp:GridView>
<asp:Button ID="Button2" runat="server" Text="删除" OnClick="Button2_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Pubs %>" SelectCommand="SELECT * FROM lanmu WHERE prid = 0 ORDER BY paixu DESC" />
</form>
</body>
</html>
