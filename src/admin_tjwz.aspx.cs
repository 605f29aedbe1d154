/*
 * Admin form for publishing an article into a two-level category tree in lanmu, where prid '0'
 * marks a top-level category and any other prid is the parent's lanmu1id. Page_Load checks the gwd
 * cookie and admin session, then on the first request fills DropDownList1 with top-level
 * categories and DropDownList2 with the children of one parent, hiding DropDownList2 when there
 * are none. DropDownList1_SelectedIndexChanged refills DropDownList2 for the chosen parent.
 * Button2_Click saves an uploaded JPEG under a generated name and puts that name into Tbimg.
 * Button1_Click then resolves the chosen categories to an id and inserts the article into
 * wenzhang, together with a pingjia row.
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

public partial class admin_admin_tjwz : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Both the gwd cookie and an admin row matching Session["name"] are required; otherwise
        // the visitor is sent to admin_login.aspx.
        HttpCookie cookie = Request.Cookies["gwd"];
        if (cookie != null)
        {
            string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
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
                if (!IsPostBack)
                {
                    try
                    {
                        //父类
                        string lanmu1id = "";
                        // Rows arrive in descending lanmu1id order and the loop keeps the last
                        // one, so lanmu1id ends as the smallest top-level id, or stays empty when
                        // there are no top-level rows.
                        SqlCommand cm = new SqlCommand("select * from lanmu where prid='0' ORDER BY lanmu1id DESC", conn);
                        conn.Open();
                        SqlDataReader reader = cm.ExecuteReader();
                        while (reader.Read())
                        {
                            lanmu1id = reader["lanmu1id"].ToString().Trim();
                        }
                        reader.Close();
                        //次类绑定
                        string sql2 = "select * from lanmu where prid=@prid";
                        SqlCommand cmd2 = new SqlCommand(sql2, conn);
                        cmd2.Parameters.AddWithValue("@prid", lanmu1id);
                        // ExecuteScalar returns the first column of the first child row, or null
                        // when there is none, which Convert.ToInt32 turns into 0 so DropDownList2
                        // is hidden.
                        int lanmu2count = Convert.ToInt32(cmd2.ExecuteScalar());//判断有次类栏目
                        if (lanmu2count > 0)
                        {
                            DropDownList2.Visible = true;
                            // The adapter runs cmd2 on the connection that is already open, and
                            // Fill leaves it open for the top-level query below.
                            SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
                            DataSet ds2 = new DataSet();
                            da2.Fill(ds2, "lanmu1");
                            DropDownList2.DataSource = ds2.Tables["lanmu1"].DefaultView;
                            DropDownList2.DataValueField = "lanmu1id";
                            DropDownList2.DataTextField = "name";
                            DropDownList2.DataBind();
                        }
                        else
                        {
                            DropDownList2.Visible = false;
                        }
                        //主类绑定
                        string sql3 = "select * from lanmu where prid='0'";
                        SqlCommand cmd1 = new SqlCommand(sql3, conn);
                        SqlDataAdapter da1 = new SqlDataAdapter(cmd1);
                        DataSet ds1 = new DataSet();
                        da1.Fill(ds1, "lanmu1");
                        DropDownList1.DataSource = ds1.Tables["lanmu1"].DefaultView;
                        DropDownList1.DataValueField = "lanmu1id";
                        DropDownList1.DataTextField = "name";
                        DropDownList1.DataBind();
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
            cookie.Expires = DateTime.Now.AddHours(5);//给cookie续期
            Response.Cookies.Add(cookie);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }

    //读取并重命名上传图片
    protected void Button2_Click(object sender, EventArgs e)
    {
        string filetype = FileUpload1.PostedFile.ContentType;
        if (FileUpload1.HasFile)
        {
            string filePath = FileUpload1.PostedFile.FileName;
            string fileExtension = System.IO.Path.GetExtension(filePath);
            // The parts are not zero-padded, so month 3 and day 5 add "35" to the name; only the
            // extension comes from the client's file name.
            string saveName = DateTime.Now.Year.ToString()
                              + DateTime.Now.Month.ToString()
                              + DateTime.Now.Day.ToString()
                              + DateTime.Now.Hour.ToString()
                              + DateTime.Now.Minute.ToString()
                              + DateTime.Now.Second.ToString()
                              + DateTime.Now.Millisecond.ToString();
            string saveFileName = saveName + fileExtension;
            // The client-declared content type and the file extension must both indicate JPEG;
            // anything else is refused and nothing is saved.
            if ((filetype == "image/pjpeg" || filetype == "image/jpeg") && (fileExtension.ToLower() == ".jpg" || fileExtension.ToLower() == ".jpeg"))
            {
                // The file goes into the pic_up folder resolved against this page, and only the
                // generated name is kept in Tbimg, which Button1_Click stores as img.
                FileUpload1.SaveAs(Server.MapPath("pic_up") + "/" + saveFileName);
                Tbimg.Text = saveFileName;
            }
            else
            {
                // The error text is written straight into the response, not shown as a script
                // alert.
                Response.Write("图片格式不正确！");
            }
        }
        else
        {
            Response.Write("请选择文件");
        }
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        // lanmuid becomes the id the article is filed under, lanmu holds the top-level name and
        // lanmums holds the lowest chosen level's name.
        string lanmuid = "";
        string lanmu1id = "";
        string lanmu = "";
        string lanmums = "";
        //时间
        string time = System.DateTime.Now.ToString();
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        conn.Open();
        //一级栏目
        SqlCommand cm = new SqlCommand("select * from lanmu where name=@name and prid='0'", conn);
        cm.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());
        SqlDataReader reader = cm.ExecuteReader();
        while (reader.Read())
        {
            lanmu1id = reader["lanmu1id"].ToString().Trim();
        }
        reader.Close();
        //判断是否有二级栏目
        string sql2 = "select * from lanmu where prid=@prid";
        SqlCommand cmd2 = new SqlCommand(sql2, conn);
        cmd2.Parameters.AddWithValue("@prid", lanmu1id);
        // The same first-row rule as in Page_Load decides whether the DropDownList2 choice
        // applies.
        int lanmu2count = Convert.ToInt32(cmd2.ExecuteScalar());
        string strSql;
        string lanmuname;
        // With children, the article is filed under the DropDownList2 entry and lanmu and lanmums
        // hold parent and child names. Without children, all three values come from DropDownList1,
        // and the @prid added below is not referenced by that query.
        if (lanmu2count > 0)
        {
            strSql = "SELECT * FROM lanmu where name=@name and prid=@prid";
            lanmuname = DropDownList2.SelectedItem.ToString();
            lanmu = DropDownList1.SelectedItem.ToString();
            lanmums = DropDownList2.SelectedItem.ToString();
        }
        else
        {
            strSql = "SELECT * FROM lanmu where name=@name and prid='0'";
            lanmuname = DropDownList1.SelectedItem.ToString();
            lanmu = DropDownList1.SelectedItem.ToString();
            lanmums = DropDownList1.SelectedItem.ToString();
        }
        SqlCommand objCommand = new SqlCommand(strSql, conn);
        objCommand.Parameters.AddWithValue("@name", lanmuname);
        objCommand.Parameters.AddWithValue("@prid", lanmu1id);
        SqlDataReader dr = objCommand.ExecuteReader();
        while (dr.Read())
        {
            lanmuid = dr["lanmu1id"].ToString().Trim();
        }
        // The connection is closed here and reopened inside the try block before the inserts.
        conn.Close();
        //写入数据库
        try
        {
            // time is DateTime.Now.ToString(), so its format follows the server's culture. tui,
            // ding and tu store the radio lists' selected indexes as text, with "0" for the first
            // option and "-1" when nothing is selected.
            SqlCommand cmd = new SqlCommand("INSERT INTO wenzhang(bt, name, time, num, neirong, tui, ding, tu, img, lanmu, lanmums, prlanmu)VALUES (@bt,@name,@time,@num,@neirong,@tui,@ding,@tu,@img,@lanmu,@lanmums,@prlanmu)", conn);
            cmd.Parameters.Add("@bt", TextBox1.Text);
            cmd.Parameters.Add("@name", TextBox2.Text);
            cmd.Parameters.Add("@time", time);
            cmd.Parameters.Add("@num", TextBox3.Text);
            cmd.Parameters.Add("@neirong", FreeTextBox1.Text);
            cmd.Parameters.Add("@tui", RadioButtonList1.SelectedIndex.ToString());
            cmd.Parameters.Add("@ding", RadioButtonList2.SelectedIndex.ToString());
            cmd.Parameters.Add("@tu", RadioButtonList3.SelectedIndex.ToString());
            cmd.Parameters.Add("@img", Tbimg.Text);
            cmd.Parameters.Add("@lanmu", lanmuid);
            cmd.Parameters.Add("@lanmums", lanmums);
            cmd.Parameters.Add("@prlanmu", lanmu);

            // A pingjia row carrying only the title is created with each article. Both inserts
            // share one connection without a transaction, so if the second fails the article row
            // remains.
            SqlCommand cmd1 = new SqlCommand("INSERT INTO pingjia(bt)VALUES (@bt)", conn);
            cmd1.Parameters.Add("@bt", TextBox1.Text);

            conn.Open();
            cmd.ExecuteNonQuery();
            cmd1.ExecuteNonQuery();
            conn.Close();
            //跳转页面
            Response.Redirect("admin_glwz.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");
        }
    }

    /// <summary>
    /// Runs when DropDownList1's selection changes; it resolves the parent id by name, then refills
    /// or hides DropDownList2 using the same rule as Page_Load.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        //数据库连接
        string connectionString = ConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(connectionString);
        //主类id查询语句
        string sql1;
        string lanmu1id = "";

        sql1 = "SELECT * FROM lanmu where name=@name and prid='0'";
        SqlCommand objCommand1 = new SqlCommand(sql1, conn);
        objCommand1.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());
        conn.Open();
        SqlDataReader dr1 = objCommand1.ExecuteReader();
        while (dr1.Read())
        {
            lanmu1id = dr1["lanmu1id"].ToString().Trim();
        }
        // The reader must be closed before cmd2 can run on the same connection.
        dr1.Close();
        //子类绑定
        try
        {
            string sql2 = "select * from lanmu where prid=@prid";
            SqlCommand cmd2 = new SqlCommand(sql2, conn);
            cmd2.Parameters.AddWithValue("@prid", lanmu1id);
            int lanmu2count = Convert.ToInt32(cmd2.ExecuteScalar());
            if (lanmu2count > 0)
            {
                DropDownList2.Visible = true;
                SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
                DataSet ds2 = new DataSet();
                da2.Fill(ds2, "lanmu");
                DropDownList2.DataSource = ds2.Tables["lanmu"].DefaultView;
                DropDownList2.DataValueField = "lanmu1id";
                DropDownList2.DataTextField = "name";
                DropDownList2.DataBind();
            }
            else
            {
                DropDownList2.Visible = false;
            }
        }
        catch
        {
            Response.Write("<script language='javascript'>alert('读取失败!') </script>");
        }
        // Closes the connection whether or not the rebinding succeeded, since the catch block
        // leaves it open.
        conn.Close();
    }
}
