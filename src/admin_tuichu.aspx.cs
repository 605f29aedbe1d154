/*
 * Logs an administrator out by removing Session["name"] and backdating the "gwd" cookie a day so
 * the browser discards it, then writes script that closes the parent window.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class admin_admin_tuichu : System.Web.UI.Page{
     
    protected void Page_Load(object sender, EventArgs e){
        Session.Remove("name");
        HttpCookie cookie = Request.Cookies["gwd"];
        if(cookie != null) {
            cookie.Expires = DateTime.Now.AddDays(-1);
            Response.Cookies.Add(cookie); 
            Response.Write("<script>window.opener=null;window.parent.close();</script>");
            return;
        }
        Response.Write("<script>window.opener=null;window.parent.close();</script>");
    }
}
