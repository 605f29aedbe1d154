<%@ Page Language="C#" AutoEventWireup="true" CodeFile="admin_index.aspx.cs" Inherits="admin_admin_index" %>
<!DOCTYPE html>
<html>
<head><title>后台管理</title></head>
<body>
<ul>
<li><a href="admin_tjzh.aspx">管理员帐号</a></li>
<li><a href="admin_ad.aspx">广告</a></li>
<li><a href="admin_wzxx.aspx">网站信息</a></li>
<li><a href="admin_tjyouqing.aspx">添加友情链接</a></li>
<li><a href="admin_glyouqing.aspx">管理友情链接</a></li>
<li><a href="admin_lanmu1.aspx">栏目</a></li>
<li><a href="admin_tjwz.aspx">添加文章</a></li>
<li><a href="admin_glwz.aspx">管理文章</a></li>
<li><a href="admin_wdsearch.aspx?wd=">搜索文章</a></li>
<li><a href="admin_tuijian.aspx">推荐文章</a></li>
<li><a href="admin_zhiding.aspx">置顶文章</a></li>
<li><a href="admin_keyz.aspx">关键字</a></li>
<li><a href="zd_keyz.aspx">置顶关键字</a></li>
<li><a href="admin_glzhuanti.aspx">专题</a></li>
<li><a href="admin_zdzhuanti.aspx">置顶专题</a></li>
<li><a href="admin_pinglun.aspx">评论</a></li>
<li><a href="admin_tuichu.aspx">退出</a></li>
</ul>
</body>
</html>
