<%@ Page Language="C#" AutoEventWireup="true" CodeFile="keyz.aspx.cs" Inherits="admin_admin_keyz" %>
<!DOCTYPE html>
<html>
<head><title>关键字</title></head>
<body>
<form id="form1" runat="server">
关键字 <asp:TextBox ID="TextBox1" runat="server" />
置顶 <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
<asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField DataTextField="bt" HeaderText="关键字" DataNavigateUrlFields="id" DataNavigateUrlFormatString="admin_xgkeyz.aspx?id={0}" />
<asp:BoundField DataField="ding" HeaderText="置顶" />
</Columns>
</asp:GridView>
<asp:Button ID="Button2" runat="server" Text="删除" OnClick="Button2_Click" />
<asp:Button ID="Button3" runat="server" Text="置顶" OnClick="Button3_Click" />
<asp:Button ID="Button4" runat="server" Text="取消置顶" OnClick="Button4_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Pubs %>" SelectCommand="SELECT * FROM keyz" />
</form>
</body>
</html>
