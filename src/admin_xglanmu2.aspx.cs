/*
 * Edits one child lanmu row. The query string carries lanmu1id, the row being edited, and
 * lanmu2id, the id of its parent and so its prid. Page_Load runs the shared admin check and, on
 * the first load, fills TextBox1 with the row's name and TextBox2 with its paixu order.
 * Button1_Click renames the row unless a sibling under the same parent already has that name, and
 * Button2_Click saves a new paixu. Both return to admin_lanmu2.aspx for the parent. lanmu1_name
 * looks up the parent's name.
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

public partial class admin_admin_xglanmu2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // This is read before the admin check. A missing value is passed as "" below, so the
        // parameter is never null.
        String lanmu1id = Request.QueryString["lanmu1id"];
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

                // The first load fills the boxes; postbacks keep what the user typed, so the
                // buttons save the edited values.
                if (!IsPostBack)
                {
                    string strsql = "SELECT * FROM lanmu where lanmu1id=@lanmu1id ";
                    try
                    {
                        SqlCommand cmd1 = new SqlCommand(strsql, conn);
                        cmd1.Parameters.Add("@lanmu1id", lanmu1id ?? "");
                        conn.Open();
                        SqlDataReader sdr = cmd1.ExecuteReader();
                        while (sdr.Read())
                        {
                            TextBox1.Text = sdr["name"].ToString().Trim();
                            TextBox2.Text = sdr["paixu"].ToString().Trim();


                        }
                        conn.Close();

                    }
                    catch
                    {
                        conn.Close();
                        Response.Write("<script language='javascript'>alert('读取失败!') </script>");
                    }


                }





            }
            else { Response.Redirect("admin_login.aspx"); }
            cookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookie);

        }
        else
            Response.Redirect("admin_login.aspx");
    }
    protected void Button1_Click(object sender, EventArgs e)//修改
    {//栏目名存在认证
        String lanmu2id = Request.QueryString["lanmu2id"];
        String lanmu1id = Request.QueryString["lanmu1id"];
        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        // The connection is opened once here and used by both the name check and the update. The
        // final Close at the end also covers the paths that skip the inner Close.
        conn.Open();
        // Siblings share prid, so only names under lanmu2id are compared. Renaming to an existing
        // sibling's name shows the alert and clears the box.
        SqlCommand cmd = new SqlCommand("Select count(*) from lanmu where name=@name and prid=@prid", conn);
        cmd.Parameters.Add("@name", TextBox1.Text.Trim());
        cmd.Parameters.Add("@prid", lanmu2id ?? "");
        int temp = Convert.ToInt32(cmd.ExecuteScalar());
        if (temp > 0)
        {


            Response.Write("<script language='javascript'>alert('栏目名存在!') </script>");
            TextBox1.Text = "";
        }
        else
        {
            try
            {
                // Only name changes here; prid and paixu keep their values.
                SqlCommand cmd1 = new SqlCommand("UPDATE lanmu SET name = @name where lanmu1id=@lanmu1id ", conn);
                cmd1.Parameters.Add("@name", TextBox1.Text);
                cmd1.Parameters.Add("@lanmu1id", lanmu1id ?? "");

                cmd1.ExecuteNonQuery();
                conn.Close();
                // The parent id is sent back out as lanmu1id, so admin_lanmu2.aspx lists the
                // children of that parent.
                Response.Redirect("admin_lanmu2.aspx?lanmu1id=" + lanmu2id);
            }
            catch
            {
                Response.Write("<script language='javascript'>alert('修改失败!') </script>");
            }

        }

        conn.Close();



    }
    /// <summary>
    /// Takes lanmu2id, the parent's id, and returns the name of the row whose lanmu1id equals it.
    /// With no match it returns "", and with several matches it returns the last one read.
    /// </summary>
    protected string lanmu1_name()//当前页面的栏目名称
    {
        String lanmu2id = Request.QueryString["lanmu2id"];
        string n = "";
        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        string sql = "SELECT * FROM lanmu where lanmu1id=@lanmu1id";
        SqlCommand cmd = new SqlCommand(sql, conn);
        cmd.Parameters.Add("@lanmu1id", lanmu2id ?? "");
        conn.Open();
        SqlDataReader temp = cmd.ExecuteReader();
        while (temp.Read())
        {
            n = temp["name"].ToString().Trim();
        }
        conn.Close();
        return n;

    }
    protected void Button2_Click(object sender, EventArgs e)//排序
    {


        String lanmu2id = Request.QueryString["lanmu2id"];
        String lanmu1id = Request.QueryString["lanmu1id"];
        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);
        try
        {
            SqlCommand cmd = new SqlCommand("UPDATE lanmu SET paixu = @paixu where lanmu1id=@lanmu1id ", conn);
            // long.Parse throws on empty or non-numeric text such as "abc", and on values outside
            // the long range. The exception lands in the catch, which shows the alert with nothing
            // saved.
            cmd.Parameters.Add("@paixu", long.Parse(TextBox2.Text));
            cmd.Parameters.Add("@lanmu1id", lanmu1id ?? "");

            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            Response.Redirect("admin_lanmu2.aspx?lanmu1id=" + lanmu2id);
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('修改失败!') </script>");

        }



    }
}
