/*
 * Manages keyz entries shown in a GridView that has a CheckBox1 in each row. Page_Load runs the
 * shared admin check: a "gwd" cookie and a Session["name"] found in admin, otherwise a redirect to
 * login, plus a five-hour sliding cookie expiry. Button1_Click inserts a new entry from TextBox1
 * and RadioButtonList1. Button2_Click deletes the ticked rows, and Button3_Click and Button4_Click
 * set their ding flag to "0" or "1". Every action then redirects to admin_keyz.aspx.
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

public partial class admin_zd_keyz : System.Web.UI.Page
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
            // When the name is found the request continues to the grid and buttons; otherwise the
            // redirect ends it before the cookie lines run.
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
    protected void Button2_Click(object sender, EventArgs e)
    {

        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            // Rows and DataKeys share an index, so DataKeys[i] is the id of the row whose box was
            // ticked.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {

                CheckBox cbk = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");

                if (cbk.Checked == true)
                {
                    SqlCommand cmd;
                    string sql;
                    sql = "delete from keyz where id=@id";
                    cmd = new SqlCommand(sql, conn);
                    cmd.Parameters.Add("@id", GridView1.DataKeys[i].Value);
                    // The connection is opened and closed once for each ticked row. With none
                    // ticked the loop does nothing and the page redirects.
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }


            }
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }



    }

    protected void Button3_Click(object sender, EventArgs e)//置顶
    {
        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            // The same ticked-row walk as the delete, but each match is updated instead of
            // removed.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox cbk = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");

                if (cbk.Checked == true)
                {
                    SqlCommand cmd;
                    string sql;
                    sql = "UPDATE keyz SET ding = @ding where id=@id";
                    cmd = new SqlCommand(sql, conn);
                    // "0" is the value this page stores for a pinned entry. Button1 stores the
                    // same value when the first radio option is chosen.
                    cmd.Parameters.Add("@ding", "0");
                    cmd.Parameters.Add("@id", GridView1.DataKeys[i].Value);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");
        }
    }
    protected void Button4_Click(object sender, EventArgs e)//取消置顶
    {
        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox cbk = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");

                if (cbk.Checked == true)
                {
                    SqlCommand cmd;
                    string sql;
                    sql = "UPDATE keyz SET ding = @ding where id=@id";
                    cmd = new SqlCommand(sql, conn);
                    // "1" undoes Button3's "0". Rows that are not ticked keep their current flag.
                    cmd.Parameters.Add("@ding", "1");
                    cmd.Parameters.Add("@id", GridView1.DataKeys[i].Value);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }


            }
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {


        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            SqlCommand cmd = new SqlCommand("INSERT INTO keyz(bt,ding)" +
                              "VALUES (@bt,@ding)", conn);

            cmd.Parameters.Add("@bt", TextBox1.Text);
            // ding is the position of the chosen option, stored as text. The first option gives
            // "0", which matches Button3's pinned value, and the second gives "1", which matches
            // Button4. With nothing chosen, SelectedIndex is -1 and "-1" is stored.
            cmd.Parameters.Add("@ding", RadioButtonList1.SelectedIndex.ToString());
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            // The redirect reloads the list page so the new entry appears in its grid.
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");
        }
    }
}
