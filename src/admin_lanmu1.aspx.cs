/*
 * Manages top-level lanmu rows, the ones with prid '0'. Page_Load repeats the admin check: a "gwd"
 * cookie plus a Session["name"] found in admin, otherwise a redirect to login, and it slides the
 * cookie expiry forward. Button1_Click adds a top-level entry after making sure no top-level row
 * has the same trimmed name. Button2_Click deletes every GridView row whose CheckBox1 is ticked,
 * using the grid's DataKeys as ids. Both reload admin_lanmu1.aspx on success so the grid shows the
 * new state.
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
using System.Data.Common;
public partial class admin_admin_lanmu1 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        System.Web.HttpCookie cookie = Request.Cookies["gwd"];
        if (cookie != null)
        {
            string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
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
            cookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookie);

        }
        else
            Response.Redirect("admin_login.aspx");
    }

    protected void Button1_Click(object sender, EventArgs e)
    {


        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        // Only rows under prid '0' are compared, so the same name may still exist under another
        // parent.
        SqlCommand cmd = new SqlCommand("Select count(*) from lanmu where name=@name and prid='0'", conn);
        cmd.Parameters.Add("@name", TextBox1.Text.Trim());
        conn.Open();
        int temp = Convert.ToInt32(cmd.ExecuteScalar());
        // The connection stays open from here into the insert below, so both commands share it.
        if (temp > 0)
        {


            Response.Write("<script language='javascript'>alert('栏目名存在!') </script>");
            TextBox1.Text = "";
        }

        else
        {
            try
            {
                SqlCommand cmd1 = new SqlCommand("INSERT INTO lanmu(prid,name)" +
                              "VALUES (@prid,@name)", conn);

                // prid '0' marks the new row as top-level, which matches the duplicate check
                // above.
                cmd1.Parameters.Add("@prid", "0");
                cmd1.Parameters.Add("@name", TextBox1.Text);

                cmd1.ExecuteNonQuery();
                conn.Close();
                Response.Redirect("admin_lanmu1.aspx");
            }
            catch
            {
                Response.Write("<script language='javascript'>alert('提交失败!') </script>");
            }
        }
        conn.Close();
    }
    protected void Button2_Click(object sender, EventArgs e)//删除
    {


        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            // DataKeys[i] lines up with Rows[i], so the key passed below is the id of the row
            // whose box is ticked.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {

                CheckBox cbk = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");

                if (cbk.Checked == true)
                {
                    SqlCommand cmd;
                    string sql;
                    sql = "delete from lanmu where lanmu1id=@lanmu1id";
                    cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.Add("@lanmu1id", GridView1.DataKeys[i].Value);
                    // The connection is opened and closed once for each ticked row. With no boxes
                    // ticked nothing is deleted and the page just reloads.
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }


            }
            Response.Redirect("admin_lanmu1.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }



    }
}
