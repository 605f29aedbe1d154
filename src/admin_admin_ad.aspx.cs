/*
 * Shows and saves the site's logo and six banner values, all kept in the single ad row with id
 * '1', for a logged-in admin. Page_Load lets a request through only when the "gwd" cookie is
 * present and Session["name"] matches a row in the admin table. Otherwise it sends the browser to
 * admin_login.aspx. On the first load it copies the row into TextBox1–TextBox7. Button1_Click
 * writes the seven boxes back and reloads the page, so the boxes then show what was stored.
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

public partial class admin_admin_ad : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        //这段代码一定要加
        //打开Cookie，该方法只能在请求处理阶段调用
        HttpCookie cookie = Request.Cookies["gwd"];
        // Without the cookie the admin table is never queried. Response.Redirect ends the request,
        // so nothing below runs for a visitor with no cookie.
        if (cookie != null)
        {


            string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

            string name = (string)Session["name"];

            SqlConnection strcon = new SqlConnection(ConnStr);

            string strsql = "SELECT count(*) FROM admin where name=@name";

            //创建SqlCommand组件
            SqlCommand sqlselectcount = new SqlCommand(strsql, strcon);
            // A missing session name is sent as an empty string, so the count comes back 0 and the
            // user is redirected to the login page.
            sqlselectcount.Parameters.AddWithValue("@name", name ?? "");
            //通过SqlConnection组件，打开连接
            strcon.Open();
            //执行SQL语句;  如果数据表中记录数大于0 那么证明用户名存在,如果返回零，则返回登陆页面
            int i = Convert.ToInt32(sqlselectcount.ExecuteScalar());
            strcon.Close();
            if (i > 0)
            {

                // Page_Load runs before Button1_Click. Refilling the boxes on a postback would
                // overwrite the admin's edits before they could be saved, so the row is read only
                // on the first GET.
                if (!IsPostBack)
                {
                    try
                    {
                        //创建SQL语句字符串对象
                        string sqlcmd = "SELECT * FROM ad where id='1' "; // 这是查询语句，表名为ad

                        SqlCommand cmd1 = new SqlCommand(sqlcmd, strcon);

                        //通过SqlConnection组件，打开连接
                        strcon.Open();

                        SqlDataReader sdr = cmd1.ExecuteReader();//执行SQL语句

                        // Only the row with id '1' is selected. If it is missing, the boxes keep
                        // their markup values and no error is shown.
                        while (sdr.Read()) // 获取数据并且添加数据
                    {
                        TextBox1.Text = sdr["logo"].ToString().Trim();

                        TextBox2.Text = sdr["banner1"].ToString().Trim();
                        TextBox3.Text = sdr["banner2"].ToString().Trim();
                        TextBox4.Text = sdr["banner3"].ToString().Trim();
                        TextBox5.Text = sdr["banner4"].ToString().Trim();
                        TextBox6.Text = sdr["banner5"].ToString().Trim();
                        TextBox7.Text = sdr["banner6"].ToString().Trim();
                    }


                    //关闭探测器
                    sdr.Close();

                    strcon.Close();
                    //显示异常数据
                }
                    catch
                {
                    strcon.Close();
                    Response.Write("<script language='javascript'>alert('读取失败!') </script>");//显示错误报告
                }
                }//if (!IsPostBack)
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
            // This runs only for a known admin, because both failure paths redirect first. Each
            // visit pushes the cookie's expiry five hours past the current time.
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
            //创建更新SQL语句字符串对象
            string sqlcmd = "UPDATE ad SET logo = @logo, banner1 = @banner1, banner2 = @banner2, banner3 = @banner3, banner4 = @banner4, banner5 = @banner5 ,banner6 = @banner6"; //这是更新语句，数据表为ad

            //创建SqlCommand组件，用来运行SQL语句
            SqlCommand cmd = new SqlCommand(sqlcmd, Conn);

            // TextBox1 feeds logo and TextBox2–TextBox7 feed banner1–banner6 in order, the same
            // mapping Page_Load uses to fill them.
            cmd.Parameters.Add("@logo", TextBox1.Text);
            cmd.Parameters.Add("@banner1", TextBox2.Text);
            cmd.Parameters.Add("@banner2", TextBox3.Text);
            cmd.Parameters.Add("@banner3", TextBox4.Text);
            cmd.Parameters.Add("@banner4", TextBox5.Text);
            cmd.Parameters.Add("@banner5", TextBox6.Text);
            cmd.Parameters.Add("@banner6", TextBox7.Text);

            // 通过SqlConnection组件的链接函数打开链接
            Conn.Open();

            // 执行Sql语句
            cmd.ExecuteNonQuery();

            //关闭连接
            Conn.Close();

            // Reloading the page runs Page_Load as a fresh GET, which shows the newly stored
            // values.
            Response.Redirect("admin_ad.aspx");// 页面跳转
        }
        catch
        {
            Conn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");//显示错误报告
        }
    }
}
