<%@ Page Language="C#" AutoEventWireup="true" ValidateRequest="false" CodeFile="admin_tjwz.aspx.cs" Inherits="admin_admin_tjwz" %>
<%@ Register Assembly="StubControls" Namespace="StubControls" TagPrefix="stub" %>
<!DOCTYPE html>
<html>
<head><title>添加文章</title></head>
<body>
<form id="form1" runat="server">
标题 <asp:TextBox ID="TextBox1" runat="server" /><br />
作者 <asp:TextBox ID="TextBox2" runat="server" /><br />
点击数 <asp:TextBox ID="TextBox3" runat="server" /><br />
栏目 <asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="True" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" />
<asp:DropDownList ID="DropDownList2" runat="server" /><br />
推荐 <asp:RadioButtonList ID="RadioButtonList1" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
置顶 <asp:RadioButtonList ID="RadioButtonList2" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
图片 <asp:RadioButtonList ID="RadioButtonList3" runat="server" RepeatDirection="Horizontal"><asp:ListItem>是</asp:ListItem><asp:ListItem>否</asp:ListItem></asp:RadioButtonList>
<asp:FileUpload ID="FileUpload1" runat="server" />
<asp:Button ID="Button2" runat="server" Text="上传" OnClick="Button2_Click" />
<asp:TextBox ID="Tbimg" runat="server" /><br />
<stub:FreeTextBox ID="FreeTextBox1" runat="server" /><br />
<asp:Button ID="Button1" runat="server" Text="提交" OnClick="Button1_Click" />
</form>
</body>
</html>
