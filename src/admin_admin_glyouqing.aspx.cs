/*
 * Lets a logged-in admin act on rows of the youqing table listed in GridView1, either all at once
 * or one at a time. Page_Load does only the access check: the "gwd" cookie plus a match for
 * Session["name"] in the admin table. It then extends the cookie. Each button handler walks the
 * grid and acts on every row whose CheckBox1 is ticked. Button1 deletes the row, Button2 sets ding
 * to "0", and Button3 sets ding to "1". Every handler then reloads the page so the grid shows the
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

public partial class admin_admin_glyouqing : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //这段代码一定要加
        //打开Cookie，该方法只能在请求处理阶段调用
        HttpCookie cookie = Request.Cookies["gwd"];
        // If the cookie is absent, the request goes straight to the login page. Response.Redirect
        // ends the request, so the admin query never runs.
        if (cookie != null)
        {


            string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

            string name = (string)Session["name"];

            SqlConnection strcon = new SqlConnection(ConnStr);

            string strsql = "SELECT count(*) FROM admin where name=@name";

            //创建SqlCommand组件
            SqlCommand sqlselectcount = new SqlCommand(strsql, strcon);
            // A null session name becomes an empty string, which matches no admin, so the user is
            // redirected.
            sqlselectcount.Parameters.AddWithValue("@name", name ?? "");
            //通过SqlConnection组件，打开连接
            strcon.Open();
            //执行SQL语句;  如果数据表中记录数大于0 那么证明用户名存在,如果返回零，则返回登陆页面
            int i = Convert.ToInt32(sqlselectcount.ExecuteScalar());
            strcon.Close();
            // A known admin needs no further setup here. The grid is bound outside this class.
            if (i > 0)
            {

            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
            // Reached only by a known admin. Each page visit moves the cookie's expiry five hours
            // ahead.
            cookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookie);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }

    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

        SqlConnection Conn = new SqlConnection(ConnStr);//创建SqlConnection对象Conn,并连接初始化
        try
        {
            // Rows are matched to database records by position. Row i's checkbox decides the
            // action, and DataKeys[i] supplies that row's key as the id.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                // The cast assumes every row's template holds a CheckBox1. If one does not,
                // reading Checked throws and the catch shows the alert.
                CheckBox cbsc = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (cbsc.Checked == true)
                {
                    SqlCommand cmd1 = new SqlCommand("delete from youqing where id=@id", Conn);//删除选中的友情链接
                    // The key comes from the grid's DataKeys, not from text in the row, so the id
                    // sent is the one the grid was bound with.
                    cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);

                    //通过SqlConnection组件，打开连接
                    Conn.Open();

                    // 执行Sql语句
                    cmd1.ExecuteNonQuery();

                    // The connection is opened and closed once per ticked row, and there is no
                    // transaction. Rows handled before a failure stay deleted even though the
                    // alert reports failure.
                    Conn.Close();

                }

            }
            // Reloading rebinds GridView1, so deleted rows vanish and the checkboxes clear.
            Response.Redirect("admin_glyouqing.aspx");
        }
        //显示异常数据
        catch
        {
            Conn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");//显示错误报告
        }

    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

        SqlConnection Conn = new SqlConnection(ConnStr);//创建SqlConnection对象Conn,并连接初始化
        try
        {
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox cbsc = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (cbsc.Checked == true)
                {
                    //创建SQL语句字符串对象
                    string sqlcmd = "UPDATE youqing SET ding = @ding where id=@id"; //这是更新语句，数据表为youqing

                    //创建SqlCommand组件，用来运行SQL语句
                    SqlCommand cmd = new SqlCommand(sqlcmd, Conn);

                    // Writes the string "0" into ding for every ticked row. Button3_Click is
                    // identical except that it writes "1".
                    cmd.Parameters.Add("@ding", "0");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);

                    // 通过SqlConnection组件的链接函数打开链接
                    Conn.Open();

                    // 执行Sql语句
                    cmd.ExecuteNonQuery();

                    //关闭连接
                    Conn.Close();
                }

            }
            Response.Redirect("admin_glyouqing.aspx");
        }
        //显示异常数据
        catch
        {
            Conn.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");//显示错误报告
        }

    }
    protected void Button3_Click(object sender, EventArgs e)
    {
        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

        SqlConnection Conn = new SqlConnection(ConnStr);//创建SqlConnection对象Conn,并连接初始化
        try
        {
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox cbsc = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (cbsc.Checked == true)
                {
                    //创建SQL语句字符串对象
                    string sqlcmd = "UPDATE youqing SET ding = @ding where id=@id"; //这是更新语句，数据表为youqing

                    //创建SqlCommand组件，用来运行SQL语句
                    SqlCommand cmd = new SqlCommand(sqlcmd, Conn);

                    // Same loop as Button2_Click, but each ticked row gets ding = "1".
                    cmd.Parameters.Add("@ding", "1");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[i].Value);

                    // 通过SqlConnection组件的链接函数打开链接
                    Conn.Open();

                    // 执行Sql语句
                    cmd.ExecuteNonQuery();

                    //关闭连接
                    Conn.Close();
                }

            }
            Response.Redirect("admin_glyouqing.aspx");
        }
        //显示异常数据
        catch
        {
            Conn.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");//显示错误报告
        }

    }
}
