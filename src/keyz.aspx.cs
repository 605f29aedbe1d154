/*
 * Admin page for the keyz table, shown in GridView1 with a CheckBox1 in each row. Page_Load only
 * runs the shared gate: the gwd cookie must exist and the Session name must be in admin, otherwise
 * the browser goes to admin_login.aspx, and a passing check moves the cookie's expiry five hours
 * ahead. Button1_Click adds a row from TextBox1 and RadioButtonList1. Button2_Click deletes the
 * ticked rows, and Button3_Click and Button4_Click set ding to '0' or '1' on them. Every action
 * redirects to admin_keyz.aspx when it succeeds and writes an alert script when anything throws.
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
public partial class admin_admin_keyz : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        HttpCookie cookies = Request.Cookies["gwd"];
        if (cookies != null)
        {
            string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string username = (string)Session["name"];
            SqlConnection myConn = new SqlConnection(csname);
            string gwd = "SELECT count(*) FROM admin where name=@name";
            SqlCommand myCommand3 = new SqlCommand(gwd, myConn);
            myCommand3.Parameters.Add("@name", (object)username ?? DBNull.Value);
            myConn.Open();
            int temp2 = Convert.ToInt32(myCommand3.ExecuteScalar());
            myConn.Close();
            if (temp2 > 0)
            {
                Response.Write("");
            }
            else
            {
                // Redirect ends the response here, so a user who fails the check never gets the
                // cookie extended.
                Response.Redirect("admin_login.aspx");
            }
            cookies.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookies);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            // Rows and DataKeys share one index, so DataKeys[i] is the id of the row whose
            // checkbox was read.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox ckb = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (ckb.Checked == true)
                {
                    // Each checked row gets its own command and its own open and close, so the
                    // deletes are not grouped: an error partway through leaves the earlier rows
                    // deleted.
                    SqlCommand myCommand = new SqlCommand("delete from keyz where id=@id", myConn);
                    myCommand.Parameters.Add("@id", GridView1.DataKeys[i].Value);
                    myConn.Open();
                    myCommand.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }
    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            // Same row loop as Button2_Click, but it sets ding instead of deleting; Button4_Click
            // repeats it with '1'.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox ckb = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (ckb.Checked == true)
                {
                    SqlCommand myCommand = new SqlCommand("UPDATE keyz SET ding = @ding where id=@id", myConn);
                    myCommand.Parameters.Add("@ding", "0");
                    //0是置顶
                    myCommand.Parameters.Add("@id", GridView1.DataKeys[i].Value);
                    myConn.Open();
                    myCommand.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");
        }
    }
    protected void Button4_Click(object sender, EventArgs e)
    {
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox ckb = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (ckb.Checked == true)
                {
                    SqlCommand myCommand = new SqlCommand("UPDATE keyz SET ding = @ding where id=@id", myConn);
                    myCommand.Parameters.Add("@ding", "1");
                    //1是同一显示
                    myCommand.Parameters.Add("@id", GridView1.DataKeys[i].Value);
                    myConn.Open();
                    myCommand.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            SqlCommand myCommand = new SqlCommand("INSERT INTO keyz(bt,ding)VALUES (@bt,@ding)", myConn);
            myCommand.Parameters.Add("@bt", TextBox1.Text);
            // ding is the radio list's position, not its item value: the first item stores '0' and
            // the second '1', matching what Button3_Click and Button4_Click write, so the item
            // order in the markup decides the code. With nothing selected, SelectedIndex is -1 and
            // '-1' is stored.
            myCommand.Parameters.Add("@ding", RadioButtonList1.SelectedIndex.ToString());
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
            Response.Redirect("admin_keyz.aspx");

        }
        catch
        {
            // Closing in the catch also covers a failure after Open; if Open itself failed, Close
            // on the unopened connection does nothing.
            myConn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");
        }

    }
}
