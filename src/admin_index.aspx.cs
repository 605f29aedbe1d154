/*
 * Guards the admin index page. A request passes only when a "gwd" cookie is present and the name
 * in Session["name"] matches a row in the admin table. Any other request is redirected to
 * admin_login.aspx.
 */
using System;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class admin_admin_index : System.Web.UI.Page
{
 
    protected void Page_Load(object sender, EventArgs e)
    {
        System.Web.HttpCookie cookie = Request.Cookies["gwd"];
        if (cookie != null)
        {
            string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            // The name is read from the session, not from the cookie. A missing session value is
            // sent as "" through the ?? below, so the parameter is never null.
            string cookievalue = (string)Session["name"];
            SqlConnection conn = new SqlConnection(strConnection);


            string sql = "SELECT count(*) FROM admin where name=@name";
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.Add("@name", cookievalue ?? "");
            conn.Open();      
            int temp = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();
            if (temp > 0)
            {
                Response.Write("");
            
            }
            else { Response.Redirect("admin_login.aspx"); }
            // Response.Redirect ends the request, so this line only runs for a known admin. Each
            // load pushes the expiry five hours ahead, so a hit at 10:00 sets it to 15:00.
            cookie.Expires = DateTime.Now.AddHours(5);          
            Response.Cookies.Add(cookie);


        }
        else
            Response.Redirect("admin_login.aspx");
    }
}
