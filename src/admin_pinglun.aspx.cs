/*
 * Serves an admin page for deleting pinglun rows. Every load needs a "gwd" cookie and a
 * Session["name"] found in the admin table, or the user is sent to admin_login.aspx. A passing
 * check pushes the cookie's expiry five hours ahead. Button1_Click deletes each GridView1 row
 * whose CheckBox1 is ticked, then reloads the page.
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
using System.Data.OleDb;

public partial class admin_admin_pinglun : System.Web.UI.Page{
     
    protected void Page_Load(object sender, EventArgs e){
   
        HttpCookie cookie = Request.Cookies["gwd"];
        if(cookie != null){
            string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string username = (string)Session["name"];
            SqlConnection mycon = new SqlConnection(conn);
            string sql2 = "SELECT count(*) FROM admin where name=@name";
            SqlCommand cmd2 = new SqlCommand(sql2, mycon); 
            // A missing session name is sent as NULL, which name=@name never matches, so the count
            // is 0 and the user is redirected.
            cmd2.Parameters.AddWithValue("@name", (object)username ?? DBNull.Value);
            mycon.Open();
            int result = Convert.ToInt32(cmd2.ExecuteScalar());
            mycon.Close();
            if (result > 0){
                Response.Write("");
            }
            else{
                Response.Redirect("admin_login.aspx");
            }
            // Redirect ends the response, so only verified admins reach this sliding five-hour
            // renewal. The cookie must be added back to Response.Cookies for the new expiry to
            // reach the browser.
            cookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookie);
            return;
        }
        Response.Redirect("admin_login.aspx");
    }
    protected void Button1_Click(object sender, EventArgs e){
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        try {
            SqlCommand cmd; 
            // Ticked rows are matched to pinglun ids through DataKeys at the same index. Each
            // delete opens and closes the connection by itself.
            for (int x = 0; x < GridView1.Rows.Count; x++){
                CheckBox cb = (CheckBox)GridView1.Rows[x].FindControl("CheckBox1");
                if (cb.Checked){
                    cmd = new SqlCommand("delete from pinglun where id=@id", mycon); 
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[x].Value);
                    mycon.Open(); 
                    cmd.ExecuteNonQuery(); 
                    mycon.Close();
                }
            }

            Response.Redirect("admin_pinglun.aspx");
        }
        catch{
            mycon.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }
    }

}
