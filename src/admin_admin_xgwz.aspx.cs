/*
 * Edits one wenzhang row, chosen by the id in the query string, behind the same
 * cookie-plus-admin-table check used across the admin pages. The first GET fills the text boxes,
 * editor and radio lists from the row. It also rebuilds a two-level category picker from the lanmu
 * table, where a row with prid '0' is top level and other rows point to their parent's lanmu1id.
 * DropDownList1_SelectedIndexChanged refills the second list when the first changes. Button2_Click
 * uploads a JPEG and puts its new file name in Tbimg. Button1_Click resolves the chosen categories
 * to an id and names, writes everything back, and goes to admin_glwz.aspx.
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

public partial class admin_admin_xgwz : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
         // The article id comes from the query string on every request. Button1_Click reads it
         // again at save time, so the URL must keep the id through postbacks.
         string id = Request.QueryString["id"];
         //这段代码一定要加
         //打开Cookie，该方法只能在请求处理阶段调用
         HttpCookie cookie = Request.Cookies["gwd"];
         if(cookie!=null)
         {
         string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

            string name = (string)Session["name"];

            SqlConnection strcon = new SqlConnection(ConnStr);

            string strsql = "SELECT count(*) FROM admin where name=@name";

            //创建SqlCommand组件
            SqlCommand sqlselectcount = new SqlCommand(strsql, strcon);
            // A null session name is sent as an empty string, which matches no admin and triggers
            // the login redirect.
            sqlselectcount.Parameters.AddWithValue("@name", name ?? "");
            //通过SqlConnection组件，打开连接
            strcon.Open();
            //执行SQL语句;  如果数据表中记录数大于0 那么证明用户名存在,如果返回零，则返回登陆页面
            int i = Convert.ToInt32(sqlselectcount.ExecuteScalar());
            strcon.Close();
            if (i > 0)
            {
            // Loading only on the first GET keeps Page_Load from overwriting the admin's edits
            // before Button1_Click reads them, since Page_Load runs first on a postback.
            if (!IsPostBack)
            {
                try
                {
                    string sqlprlanmu = "";
                    string sqlprlanmu1 = "";
                    //创建SQL语句字符串对象
                    string sqlcmd = "select * from wenzhang where id=@id"; // 这是查询语句，表名为wenzhang

                    SqlCommand cmd1 = new SqlCommand(sqlcmd, strcon);
                    cmd1.Parameters.AddWithValue("@id", id ?? "");

                    //通过SqlConnection组件，打开连接
                    strcon.Open();
                    SqlDataReader sdr = cmd1.ExecuteReader();//执行SQL语句

                    while (sdr.Read()) // 获取数据并且添加数据
                    {
                        // sqlprlanmu keeps the article's category id. It drives both the parent
                        // lookup below and the final selection in the lists.
                        sqlprlanmu = sdr["lanmu"].ToString().Trim();
                        TextBox1.Text = sdr["bt"].ToString().Trim();
                        TextBox2.Text = sdr["name"].ToString().Trim();
                        TextBox3.Text = sdr["num"].ToString().Trim();
                        Tbimg.Text = sdr["img"].ToString().Trim();
                        FreeTextBox1.Text = sdr["neirong"].ToString().Trim();

                        // tui, ding and tu are stored as list positions. Button1_Click saves
                        // SelectedIndex as a string, and this parses it back. A non-numeric value
                        // throws, which the catch turns into the read-failure alert.
                        RadioButtonList1.SelectedIndex = Int32.Parse(sdr["tui"].ToString().Trim());
                        RadioButtonList2.SelectedIndex = Int32.Parse(sdr["ding"].ToString().Trim());
                        RadioButtonList3.SelectedIndex = Int32.Parse(sdr["tu"].ToString().Trim());
                    }

                    sdr.Close();
                    //创建SQL语句字符串对象
                    string sqlcmd1 = "select * from lanmu where lanmu1id=@lanmu1id"; 

                    SqlCommand cmd2 = new SqlCommand(sqlcmd1, strcon);
                    // Looks up the article's category row to find its parent. sqlprlanmu1 ends up
                    // as "0" for a top-level category or as the parent's lanmu1id otherwise, and
                    // stays "" if no row matches.
                    cmd2.Parameters.AddWithValue("@lanmu1id", sqlprlanmu);
                    
                    SqlDataReader sdr2 = cmd2.ExecuteReader();//执行SQL语句

                    while (sdr2.Read()) // 获取数据并且添加数据
                    {
                        sqlprlanmu1 = sdr2["prid"].ToString().Trim();
                    }
                    sdr2.Close();
                    //创建SQL语句字符串对象
                    string sqlcmdlanmu = "select * from lanmu where prid='0'"; // 这是查询语句，根据需要自己修改

                    SqlCommand allllanmu = new SqlCommand(sqlcmdlanmu, strcon);

                    //创建SQLDataAdapter组件，用来运行SQL语句
                    SqlDataAdapter adp = new SqlDataAdapter(allllanmu);

                    DataSet ds = new DataSet(); //创建DataSet数据集，新建数据表对象
                    // DropDownList1 always lists every top-level category, with lanmu1id as the
                    // value and name as the text.
                    adp.Fill(ds, "lanmu1");

                    DropDownList1.DataSource = ds.Tables["lanmu1"].DefaultView; // 这两句是绑定数据
                    DropDownList1.DataValueField = "lanmu1id"; // 设置ListBox控件的DataValueField属性 为 表单中要读取的字段名称  （这里的名字是和LIST BOX 成员的VALUE值对应）
                    DropDownList1.DataTextField = "name"; // 设置ListBox控件的DataValueField属性 为 表单中要在 ListBox 中显示的字段的名称
                    DropDownList1.DataBind(); // 执行绑定

                    //创建SQL语句字符串对象
                    string sqlcmdlanmu1 = "select * from lanmu where prid=@prid"; // 这是查询语句，根据需要自己修改

                    SqlCommand allllanmu1 = new SqlCommand(sqlcmdlanmu1, strcon);
                    // DropDownList2 lists the children of the article's parent category. For a
                    // top-level article it lists children of "0", which is the top level again,
                    // but it is hidden below.
                    allllanmu1.Parameters.AddWithValue("@prid", sqlprlanmu1);

                    //创建SQLDataAdapter组件，用来运行SQL语句
                    SqlDataAdapter adp1 = new SqlDataAdapter(allllanmu1);

                    DataSet ds1 = new DataSet(); //创建DataSet数据集，新建数据表对象
                    adp1.Fill(ds1, "lanmu1");

                    DropDownList2.DataSource = ds1.Tables["lanmu1"].DefaultView; // 这两句是绑定数据
                    DropDownList2.DataValueField = "lanmu1id"; // 设置ListBox控件的DataValueField属性 为 表单中要读取的字段名称  （这里的名字是和LIST BOX 成员的VALUE值对应）
                    DropDownList2.DataTextField = "name"; // 设置ListBox控件的DataValueField属性 为 表单中要在 ListBox 中显示的字段的名称
                    DropDownList2.DataBind(); // 执行绑定

                    strcon.Close();

                    // Example: the article's lanmu is "12" and row 12 has prid "3". The else
                    // branch then selects value 3 in DropDownList1 and 12 in DropDownList2. If row
                    // 12 had prid "0", only DropDownList1 is shown, with 12 selected.
                    if (sqlprlanmu1 == "0")
                    {
                        DropDownList2.Visible = false;
                        //设置DropDownList的值为something的项
                        DropDownList1.SelectedIndex = DropDownList1.Items.IndexOf(DropDownList1.Items.FindByValue(sqlprlanmu));
                    }
                    else
                    {
                        DropDownList2.Visible = true;
                        //设置DropDownList的值为something的项
                        DropDownList1.SelectedIndex = DropDownList1.Items.IndexOf(DropDownList1.Items.FindByValue(sqlprlanmu1));
                        DropDownList2.SelectedIndex = DropDownList2.Items.IndexOf(DropDownList2.Items.FindByValue(sqlprlanmu));
                    }
                }
            //显示异常数据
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

   // Reached only by a confirmed admin. Each visit extends the cookie's expiry by five hours.
   cookie.Expires = DateTime.Now.AddHours(5);
   Response.Cookies.Add(cookie);
 }else{
            Response.Redirect("admin_login.aspx");           
 }

}

    protected void Button1_Click(object sender, EventArgs e)
    {

        string id = Request.QueryString["id"];
            string str;
            string v_lanmu1id="";
            string v_lanmu="";
                string prlanmu="";
                string lanmug="";
        string nowtime = System.DateTime.Now.ToString();

        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

        SqlConnection Conn = new SqlConnection(ConnStr);//创建SqlConnection对象Conn,并连接初始化

        // The category lookups up to the Close below run outside the try, so an exception there is
        // not turned into the alert.
        Conn.Open();//打开数据库连接

                SqlCommand cmd1 = new SqlCommand("select * from lanmu where name=@name and prid='0'", Conn);
                // The parent category is found by its display text, not by the list value. If
                // several top-level rows share the name, the last one read wins.
                cmd1.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());

                SqlDataReader sdr1 = cmd1.ExecuteReader();//执行SQL语句

                while (sdr1.Read())// 获取lanmu1id值
                {
                    v_lanmu1id = sdr1["lanmu1id"].ToString().Trim();
                }

                sdr1.Close();
                // This check decides whether the chosen parent has subcategories. That decides
                // whether the stored category comes from DropDownList2 or from DropDownList1
                // itself.
                SqlCommand cmdlanmu2 = new SqlCommand("select * from lanmu where prid=@prid", Conn);
                cmdlanmu2.Parameters.AddWithValue("@prid", v_lanmu1id);
int lanmu2count= Convert.ToInt32(cmdlanmu2.ExecuteScalar());
        if (lanmu2count > 0)
        {

                    // With subcategories, the stored category is the DropDownList2 item under the
                    // chosen parent. lanmug holds its name and prlanmu holds the parent's name.
                    str = "SELECT * FROM lanmu where name=@name and prid=@prid";

                     prlanmu = DropDownList1.SelectedItem.ToString();
                     lanmug = DropDownList2.SelectedItem.ToString();
                }
                else
                {
                    // Without subcategories, the parent is itself the stored category, so prlanmu
                    // and lanmug both hold DropDownList1's text.
                    str = "SELECT * FROM lanmu where name=@name and prid='0'";

prlanmu = DropDownList1.SelectedItem.ToString();
                     lanmug = DropDownList1.SelectedItem.ToString();
                }

                    SqlCommand allllanmu = new SqlCommand(str, Conn);
                    allllanmu.Parameters.AddWithValue("@name", lanmug);
                    allllanmu.Parameters.AddWithValue("@prid", v_lanmu1id);

                    SqlDataReader sdr2 = allllanmu.ExecuteReader();//执行SQL语句

                    // v_lanmu stays "" if no row matches the name, and the update then stores an
                    // empty lanmu.
                    while (sdr2.Read())// 获取id值
                    {
                        v_lanmu = sdr2["lanmu1id"].ToString().Trim();
                    }

        Conn.Close();

        try
        {
                //创建更新SQL语句字符串对象
                string sqlcmd = "UPDATE wenzhang SET bt = @bt,name = @name,num = @num,neirong = @neirong,tui = @tui,ding = @ding,tu = @tu,img = @img,lanmu = @lanmu,lanmums=@lanmums,prlanmu=@prlanmu WHERE (id = @id)"; //这是更新语句，数据表为wenzhang

                //创建SqlCommand组件，用来运行SQL语句
                SqlCommand cmd = new SqlCommand(sqlcmd, Conn);

                cmd.Parameters.Add("@bt", TextBox1.Text);
                cmd.Parameters.Add("@name", TextBox2.Text);
                cmd.Parameters.Add("@time", nowtime);
                cmd.Parameters.Add("@num", TextBox3.Text);
                cmd.Parameters.Add("@neirong", FreeTextBox1.Text);

                // Saving SelectedIndex rather than the item value matches Page_Load, which puts
                // these numbers straight back into SelectedIndex.
                cmd.Parameters.Add("@tui", RadioButtonList1.SelectedIndex.ToString());//获取radiobutton选择
                cmd.Parameters.Add("@ding", RadioButtonList2.SelectedIndex.ToString());//获取radiobutton选择
                cmd.Parameters.Add("@tu", RadioButtonList3.SelectedIndex.ToString());//获取radiobutton选择
                cmd.Parameters.Add("@img", Tbimg.Text);
                // lanmu gets the resolved category id, lanmums the category's name and prlanmu the
                // top-level name. The three stay in step only because they come from the same
                // lookup above.
                cmd.Parameters.Add("@lanmu", v_lanmu);
                cmd.Parameters.Add("@id", id);
                cmd.Parameters.Add("@lanmums", lanmug);
                cmd.Parameters.Add("@prlanmu", prlanmu);

                // 通过SqlConnection组件的链接函数打开链接
                Conn.Open();

                // 执行Sql语句
                cmd.ExecuteNonQuery();

                //关闭连接
                Conn.Close();

                // On success the browser leaves for the article list rather than reloading this
                // page.
                Response.Redirect("admin_glwz.aspx");// 页面跳转
        }
        catch
        {
            Conn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");//显示错误报告
        }
    }

    /// <summary>
    /// Refills DropDownList2 with the children of the top-level category now picked in
    /// DropDownList1, or hides it when there are none. The parent is found by display text, just as
    /// in Button1_Click.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        string ConnStr = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;//获得连接字符串

        SqlConnection Conn = new SqlConnection(ConnStr);//创建SqlConnection对象Conn,并连接初始化

        string cmdstr;
        string v_lanmu1id = "";
        //创建新的SQL语句组件对象
        cmdstr = "SELECT * FROM lanmu where name=@name and prid='0'";
        SqlCommand cmd2 = new SqlCommand(cmdstr, Conn);
        cmd2.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());

        Conn.Open();//打开数据库连接

        SqlDataReader sdr = cmd2.ExecuteReader();//执行SQL语句

        while (sdr.Read())// 获取栏目id
        {
            v_lanmu1id = sdr["lanmu1id"].ToString().Trim();
        }
        sdr.Close();

        try
        {
            //创建SQL语句字符串对象
            string sqlcmd = "select * from lanmu where prid=@prid"; // 这是查询语句，根据需要自己修改

            SqlCommand allllanmu = new SqlCommand(sqlcmd, Conn);
            allllanmu.Parameters.AddWithValue("@prid", v_lanmu1id);
            int lanmu2count= Convert.ToInt32(allllanmu.ExecuteScalar());
            if (lanmu2count > 0)
            {
                DropDownList2.Visible = true;
                //创建SQLDataAdapter组件，用来运行SQL语句
                SqlDataAdapter adp = new SqlDataAdapter(allllanmu);

                DataSet ds = new DataSet();//创建DataSet数据集，新建数据表对象
                adp.Fill(ds, "lanmu");

                DropDownList2.DataSource = ds.Tables["lanmu"].DefaultView; // 这两句是绑定数据
                DropDownList2.DataValueField = "lanmu1id"; // 设置ListBox控件的DataValueField属性 为 表单中要读取的字段名称  （这里的名字是和LIST BOX 成员的VALUE值对应）
                DropDownList2.DataTextField = "name"; // 设置ListBox控件的DataValueField属性 为 表单中要在 ListBox 中显示的字段的名称
                DropDownList2.DataBind(); // 执行绑定
            }
            else
            {
                DropDownList2.Visible = false;
            }
        }
        catch
        {
            Response.Write("<script language='javascript'>alert('读取失败!') </script>");//显示错误报告
        }
        // The connection was opened before the try, so it is closed here whatever happens inside.
        Conn.Close();
    }
    /// <summary>
    /// Stores an uploaded image in the pic_up folder next to the page and writes only the new file
    /// name into Tbimg. Button1_Click later saves that name as img.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        //获得上传文件的类型
        String filetype = FileUpload1.PostedFile.ContentType;
        // With no file chosen, a plain message is written into the response and nothing is saved.
        if (FileUpload1.HasFile)
        {
            String fileName = FileUpload1.PostedFile.FileName;//获得文件路径
            // The extension is taken from the client's file name and reused for the saved file.
            String fileExtension = System.IO.Path.GetExtension(fileName);//获得文件路径后缀
            //获得重新命名后的文件名（使用DateTime.Now来命名）
            string filename1 = System.DateTime.Now.Year.ToString() + System.DateTime.Now.Month.ToString() + System.DateTime.Now.Day.ToString() + System.DateTime.Now.Hour.ToString() + System.DateTime.Now.Minute.ToString() + System.DateTime.Now.Second.ToString() + System.DateTime.Now.Millisecond.ToString();

            //重新命名后的文件名和文件后缀

            string fullfilename = filename1 + fileExtension;

            //fileType 图片类型判断语句     

            if ((filetype == "image/pjpeg" || filetype == "image/jpeg") && (fileExtension.ToLower() == ".jpg" || fileExtension.ToLower() == ".jpeg"))//判断图片类型
            {
                // A file is accepted only when its content type is image/jpeg or image/pjpeg and
                // its extension is .jpg or .jpeg in any case. The name is built from time parts
                // joined without zero padding, so month 1 day 12 and month 11 day 2 both give the
                // digits 112.
                FileUpload1.SaveAs(Server.MapPath("pic_up") + "/" + fullfilename);//保存上传的文件
                // Tbimg holds the bare file name, not the path, which is what Page_Load reads back
                // from the img column.
                Tbimg.Text = fullfilename;
            }
            else
            {
                Response.Write("图片格式不正确！");
            }

            //fileType语句结束      

        }
        else
        {
            Response.Write("请选择文件");
        }
    }
}
