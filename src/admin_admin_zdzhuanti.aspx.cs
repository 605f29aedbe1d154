/*
 * Applies the same admin check and bulk zhuanti actions as admin_glzhuanti, but as a non-partial
 * class whose controls are protected fields. ASP.NET assigns those fields from markup controls
 * with the same IDs. Page_Load admits only a request that carries the gwd cookie and whose
 * Session["name"] is in the admin table, and then renews the cookie. The three buttons delete the
 * ticked rows or set their ding to "0" or "1", one statement per row. They then send the browser
 * to admin_glzhuanti.aspx rather than back here; an exception shows an alert.
 */
using System;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Configuration;

public class admin_admin_zdzhuanti : System.Web.UI.Page
{
   protected SqlDataSource SqlDataSource1;
   protected GridView GridView1;
   protected CheckBox CheckBox2;
   protected Button Button1;
   protected Button Button2;
   protected Button Button3;
   protected HtmlForm form1;

   protected void Page_Load(object sender, EventArgs e)
    {
        HttpCookie mycookies = Request.Cookies["gwd"];
        if (mycookies != null)
        {
            string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            // A null session name becomes an empty string, so the parameter always has a value.
            string username = (string)Session["name"];
            SqlConnection con = new SqlConnection(connectionString);
            string strsql = "SELECT count(*) FROM admin where name=@name";
            SqlCommand mycom = new SqlCommand(strsql, con);
            mycom.Parameters.AddWithValue("@name", username ?? "");
            con.Open();
            int i = Convert.ToInt32(mycom.ExecuteScalar());
            con.Close();
            if (i > 0)
            {
                Response.Write("");
            }
            else
            {
                // The redirect ends the response, so only a matched admin reaches the cookie
                // renewal below.
                Response.Redirect("admin_login.aspx");
            }
            // Each page load moves the expiry to five hours from this request.
            mycookies.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(mycookies);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }
   protected void Button1_Click(object sender, EventArgs e) //删除
   {
       string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

       SqlConnection con = new SqlConnection(connectionString);
       try
       {

           // There is no transaction: each ticked row is deleted with its own open and close, so a
           // throw part way keeps the deletions made before it.
           for (int n = 0; n < GridView1.Rows.Count; n++)
           {

               CheckBox chk;
               chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
               if (chk.Checked)
               {
                   SqlCommand cmd1 = new SqlCommand("delete from zhuanti where id=@id", con);
                   // n indexes Rows and DataKeys alike, so the grid's data key must be the zhuanti
                   // id for the right row to be deleted.
                   cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                   con.Open();
                   cmd1.ExecuteNonQuery();
                   con.Close();

               }
           }
           // Success lands on admin_glzhuanti.aspx, the list page, not on this one.
           Response.Redirect("admin_glzhuanti.aspx");


       }
       catch
       {
           con.Close();
           Response.Write("<script language='javascript'>alert('删除失败!') </script>");


       }
   }
   
   protected void Button2_Click(object sender, EventArgs e)//置顶
   {
       string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

       SqlConnection con = new SqlConnection(connectionString);
       try
       {

           for (int n = 0; n < GridView1.Rows.Count; n++)
           {

               CheckBox chk;
               chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
               if (chk.Checked)
               {
                   SqlCommand cmd1 = new SqlCommand("UPDATE zhuanti SET ding = @ding where id=@id", con);

                   // ding gets the string "0" here and "1" in Button3_Click; the two handlers
                   // differ only in this value and in the alert text.
                   cmd1.Parameters.Add("@ding", "0");
                   cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                   con.Open();
                   cmd1.ExecuteNonQuery();
                   con.Close();

               }
           }
           Response.Redirect("admin_glzhuanti.aspx");


       }
       catch
       {
           con.Close();
           Response.Write("<script language='javascript'>alert('置顶失败!') </script>");


       }
   }
   protected void Button3_Click(object sender, EventArgs e)//取消置顶
   {
       string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

       SqlConnection con = new SqlConnection(connectionString);
       try
       {

           for (int n = 0; n < GridView1.Rows.Count; n++)
           {

               CheckBox chk;
               chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
               if (chk.Checked)
               {
                   SqlCommand cmd1 = new SqlCommand("UPDATE zhuanti SET ding = @ding where id=@id", con);
                   cmd1.Parameters.Add("@ding", "1");
                   cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                   con.Open();
                   cmd1.ExecuteNonQuery();
                   con.Close();

               }
           }
           Response.Redirect("admin_glzhuanti.aspx");


       }
       catch
       {
           con.Close();
           Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");


       }
   }

}
