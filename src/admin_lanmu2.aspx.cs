/*
 * Lists, adds and deletes the child rows of one parent category in lanmu, where a child's prid
 * equals the lanmu1id query-string value. Page_Load requires the gwd cookie and an admin row whose
 * name matches Session["name"], sending anyone else to admin_login.aspx, and binds the children to
 * GridView1 only on the first request. Both button handlers use the same query-string id and
 * redirect back to this page with it, so the grid is rebuilt on a fresh request. lanmu1_name
 * returns the parent row's own name for the page to display.
 */
using System;
using System.Data;
using System.Configuration;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;

public partial class admin_admin_lanmu2 : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

        // When the query string has no lanmu1id this is null, and every query below then matches
        // against an empty string instead.
        string lanmu1id = Request.QueryString["lanmu1id"];
        HttpCookie cookie = Request.Cookies["gwd"];
        if (cookie != null)
        {
            //数据库连接
            string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            // A missing session name is sent as an empty string, so count1 stays 0 unless admin
            // holds a row with an empty name, and the visitor is redirected.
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
                // Binding only on the first request keeps GridView1's ticked CheckBox1 values
                // across the postback; rebinding here would reset them before Button2_Click reads
                // them.
                if (!IsPostBack)
                {
                    try
                    {
                        // Children are listed with the highest paixu first.
                        string Sql = "SELECT lanmu1id, prid, name, paixu FROM lanmu where prid=@prid ORDER BY paixu DESC";
                        SqlCommand Command = new SqlCommand(Sql, conn);
                        Command.Parameters.AddWithValue("@prid", lanmu1id ?? "");
                        conn.Open();
                        SqlDataAdapter da = new SqlDataAdapter(Command);
                        DataSet ds = new DataSet();
                        da.Fill(ds, "lanmu");
                        GridView1.DataSource = ds.Tables["lanmu"];
                        GridView1.DataBind();
                        conn.Close();
                    }
                    catch
                    {
                        conn.Close();
                        Response.Write("<script language='javascript'>alert('读取失败!') </script>");
                    }
                }
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
            // Reached only after the admin check passed, since Response.Redirect ends the
            // response; each such request moves the cookie's expiry five hours ahead.
            cookie.Expires = DateTime.Now.AddHours(5);//给cookie续期
            Response.Cookies.Add(cookie);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }

    //删除
    protected void Button2_Click(object sender, EventArgs e)
    {

        string lanmu1id = Request.QueryString["lanmu1id"];
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);

        try
        {
            // DataKeys[i] holds the key of Rows[i], and that value is used as the lanmu1id of the
            // row to delete.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox checkbox = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (checkbox.Checked)
                {
                    // Each ticked row gets its own open, delete and close with no transaction, so
                    // rows removed before an error stay removed.
                    SqlCommand cmd = new SqlCommand("delete from lanmu where lanmu1id=@id", conn);
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);
                    conn.Open();
                    cmd.ExecuteNonQuery();
                    conn.Close();
                }
            }
            Response.Redirect("admin_lanmu2.aspx?lanmu1id=" + lanmu1id + "");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }

    }

    //添加
    protected void Button1_Click(object sender, EventArgs e)
    {

        string lanmu1id = Request.QueryString["lanmu1id"];
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        // The name only has to be unique under this parent, so the same name may exist under
        // different parents.
        conn.Open();

        //验证栏目名是否存在
        SqlCommand cmd = new SqlCommand("Select count(*) from lanmu where name=@name and prid=@prid", conn);
        cmd.Parameters.AddWithValue("@name", TextBox1.Text.Trim());
        cmd.Parameters.AddWithValue("@prid", lanmu1id ?? "");
        int count = Convert.ToInt32(cmd.ExecuteScalar());
        if (count > 0)
        {
            Response.Write("<script language='javascript'>alert('栏目名存在!') </script>");
            TextBox1.Text = "";
            conn.Close();
            return;
        }
        try
        {
            SqlCommand cmde = new SqlCommand("INSERT INTO lanmu(prid,name)VALUES (@prid,@name)", conn);
            // prid ties the new row to the parent named in the query string.
            cmde.Parameters.Add("@prid", lanmu1id);
            cmde.Parameters.Add("@name", TextBox1.Text);
            cmde.ExecuteNonQuery();
            conn.Close();
            // Redirecting with the same lanmu1id reloads the list including the new child.
            Response.Redirect("admin_lanmu2.aspx?lanmu1id=" + lanmu1id + "");
        }
        catch
        {
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");
        }
        conn.Close();

    }

    //读取子类gridview标题
    protected string lanmu1_name()
    {
        string lanmu1id = Request.QueryString["lanmu1id"];
        string lanmustr = "";
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        //读取数据
        string strSql = "SELECT * FROM lanmu where lanmu1id=@lanmu1id";
        SqlCommand objCommand = new SqlCommand(strSql, conn);
        objCommand.Parameters.AddWithValue("@lanmu1id", lanmu1id ?? "");
        conn.Open();

        SqlDataReader dr = objCommand.ExecuteReader();
        // If several rows matched, the last one read wins; with no match, or no lanmu1id in the
        // query, an empty string is returned.
        while (dr.Read())
        {
            lanmustr = dr["name"].ToString().Trim();
        }
        conn.Close();
        return lanmustr;
    }
}
