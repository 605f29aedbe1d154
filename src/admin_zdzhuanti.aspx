<%@ Page Language="C#" AutoEventWireup="true" Src="admin_admin_zdzhuanti.aspx.cs" Inherits="admin_admin_zdzhuanti" %>
<!DOCTYPE html>
<html>
<head><title>置顶专题</title></head>
<body>
<form id="form1" runat="server">
<asp:GridView ID="GridView1" runat="server" DataSourceID="SqlDataSource1" DataKeyNames="id" AutoGenerateColumns="False">
<Columns>
<asp:TemplateField><ItemTemplate><asp:CheckBox ID="CheckBox1" runat="server" /></ItemTemplate></asp:TemplateField>
<asp:BoundField DataField="name" HeaderText="专题" />
<asp:BoundField DataField="ding" HeaderText="置顶" />
</Columns>
</asp:GridView>
<asp:Button ID="Button1" runat="server" Text="删除" OnClick="Button1_Click" />
<asp:Button ID="Button2" runat="server" Text="置顶" OnClick="Button2_Click" />
<asp:Button ID="Button3" runat="server" Text="取消置顶" OnClick="Button3_Click" />
<asp:SqlDataSource ID="SqlDataSource1" runat="server" ConnectionString="<%$ ConnectionStrings:Pubs %>" SelectCommand="SELECT * FROM zhuanti WHERE ding = 0" />
</form>
</body>
</html>
