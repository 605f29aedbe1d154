<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_admin_tuijian.aspx.cs" Inherits="admin_admin_tuijian" %>
<!DOCTYPE html>
<html>
<head><title>推荐文章</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField DataTextField="bt" HeaderText="标题" DataNavigateUrlFields="id" DataNavigateUrlFormatString="admin_xgwz.aspx?id={0}" />
<asp:BoundField DataField="lanmums" HeaderText="栏目" />
<asp:BoundField DataField="name" HeaderText="作者" />
<asp:BoundField DataField="time" HeaderText="时间" />
<asp:BoundField DataField="tui" HeaderText="推荐" />
<asp:BoundField DataField="ding" HeaderText="置顶" />
</Columns>
</asp:GridView>

<asp:Button ID="Button1" runat="server" Text="删除" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="推荐" OnClick="Button2_Click" />
<asp:Button ID="Button3" runat="server" Text="置顶" OnClick="Button3_Click" />
<asp:Button ID="Button4" runat="server" Text="取消推荐" OnClick="Button4_Click" />
<asp:Button ID="Button5" runat="server" Text="取消置顶" OnClick="Button5_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Pubs %>" SelectCommand="SELECT * FROM wenzhang WHERE tui = 0 ORDER BY id DESC" />
</form>
</body>
</html>
