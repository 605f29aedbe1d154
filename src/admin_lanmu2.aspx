<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_lanmu2.aspx.cs" Inherits="admin_admin_lanmu2" %>
<!DOCTYPE html>
<html>
<head><title>子栏目</title></head>
<body>
<form id="form1" runat="server">
<h3><%= lanmu1_name() %></h3>
子栏目名 <asp:TextBox ID="TextBox1" runat="server" />
<asp:Button ID="Button1" runat="server" Text="添加" OnClick="Button1_Click" />
<asp:GridView ID="GridView1" runat="server" DataKeyNames="lanmu1id" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:HyperLinkField DataTextField="name" HeaderText="子栏目名" DataNavigateUrlFields="lanmu1id,prid" DataNavigateUrlFormatString="admin_xglanmu2.aspx?lanmu1id={0}&amp;lanmu2id={1}" />
<asp:BoundField DataField="paixu" HeaderText="排序" />
</Columns>
</asp:GridView>
<asp:Button ID="Button2" runat="server" Text="删除" OnClick="Button2_Click" />
</form>
</body>
</html>
