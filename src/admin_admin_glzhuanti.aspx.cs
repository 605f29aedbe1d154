/*
 * Guards an admin page listing zhuanti rows and acts on the rows ticked in GridView1. Page_Load
 * lets a request through only when the gwd cookie is present and Session["name"] matches a row of
 * the admin table, and then renews the cookie. Each button walks the grid rows and runs one
 * statement per ticked row against zhuanti: a delete, or setting ding to "0" or "1". It then
 * redirects back to this page so the grid is rebound from the changed table. Any exception shows a
 * browser alert instead.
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

public partial class admin_admin_glzhuanti : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        HttpCookie cookie = Request.Cookies["gwd"];
        if (cookie != null)
        {
            //数据库连接
            string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            // A missing session name is sent as an empty string rather than null, so the query
            // always gets a parameter value.
            string username = (string)Session["name"];
            SqlConnection conn = new SqlConnection(connectionString);
            string sql1 = "SELECT count(*) FROM admin where name=@name";
            SqlCommand objCommand1 = new SqlCommand(sql1, conn);
            objCommand1.Parameters.AddWithValue("@name", username ?? "");
            conn.Open();
            int count1 = Convert.ToInt32(objCommand1.ExecuteScalar());
            conn.Close();
            if (count1 > 0)
            {
                Response.Write("");
            }
            else
            {
                // Response.Redirect ends the request here, so the cookie below is renewed only for
                // a matched admin.
                Response.Redirect("admin_login.aspx");
            }
            // Each accepted request pushes the expiry to five hours past now, so the cookie lapses
            // only after five idle hours.
            cookie.Expires = DateTime.Now.AddHours(5);//给cookie续期
            Response.Cookies.Add(cookie);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }

    //删除
    protected void Button1_Click(object sender, EventArgs e)
    {
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            // Rows are handled one at a time with no transaction: if a later delete throws, the
            // rows already deleted stay deleted and the catch shows the alert.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox checkbox = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (checkbox.Checked)
                {
                    SqlCommand cmd = new SqlCommand("delete from zhuanti where id=@id", conn);
                    // DataKeys[i] is the key of the same grid row i, so the grid's data key must
                    // be the zhuanti id for the right row to go.
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            // Redirecting instead of rebinding reloads the page with a GET, so the grid shows the
            // table as it is after the changes.
            Response.Redirect("admin_glzhuanti.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox checkbox = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (checkbox.Checked)
                {
                    SqlCommand cmd = new SqlCommand("UPDATE zhuanti SET ding = @ding where id=@id", conn);
                    // Same loop as the delete, but it sets ding to the string "0" for each ticked
                    // row; Button3_Click is identical except that it writes "1".
                    cmd.Parameters.Add("@ding", "0");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            Response.Redirect("admin_glzhuanti.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");
        }
    }

    protected void Button3_Click(object sender, EventArgs e)
    {
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        try
        {
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox checkbox = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (checkbox.Checked)
                {
                    SqlCommand cmd = new SqlCommand("UPDATE zhuanti SET ding = @ding where id=@id", conn);
                    cmd.Parameters.Add("@ding", "1");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            Response.Redirect("admin_glzhuanti.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");
        }
    }

}
