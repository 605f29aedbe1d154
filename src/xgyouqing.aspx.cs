/*
 * Edit page for one youqing row, chosen by the id query string. Page_Load uses one open connection
 * for both the admin check and, on the first GET, the read that fills TextBox1 (name), TextBox2
 * (lianjie), TextBox3 (img) and the two radio lists from tu and ding. It closes that connection
 * once at the end. Button1_Click writes all five fields back and goes to admin_glyouqing.aspx, and
 * Button2_Click only empties the three text boxes.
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
public partial class admin_admin_xgyouqing : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        string id = Request.QueryString["id"];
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
            // The connection stays open after the count so the row read below can reuse it; every
            // path must still reach a Close.
            if (temp2 > 0)
            {
                if (!IsPostBack)
                {
                    //读取数据到文本框
                    SqlCommand myCommand = new SqlCommand("SELECT * FROM youqing where id=@id", myConn);
                    myCommand.Parameters.Add("@id", (object)id ?? DBNull.Value);
                    // Errors from this read, such as tu or ding text that is not an integer, are
                    // not caught here and leave Page_Load.
                    SqlDataReader myReader = myCommand.ExecuteReader();
                    while (myReader.Read())
                    {
                        TextBox1.Text = myReader["name"].ToString().Trim();
                        TextBox2.Text = myReader["lianjie"].ToString().Trim();
                        RadioButtonList1.SelectedIndex = Int32.Parse(myReader["tu"].ToString().Trim());
                        TextBox3.Text = myReader["img"].ToString().Trim();
                        RadioButtonList2.SelectedIndex = Int32.Parse(myReader["ding"].ToString().Trim());
                    }
                    // The reader is closed before the connection is closed at the end of the
                    // method.
                    myReader.Close();
                }
            }
            else
            {
                // Closed here because Response.Redirect ends the response, so the Close below
                // would not run.
                myConn.Close();
                Response.Redirect("admin_login.aspx");
            }
            myConn.Close();
            cookies.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookies);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string id = Request.QueryString["id"];
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            // TextBox3 feeds img and TextBox2 feeds lianjie, the same pairing Page_Load uses when
            // filling them.
            SqlCommand myCommand = new SqlCommand("UPDATE youqing SET name = @name, img = @img, lianjie = @lianjie, tu = @tu, ding = @ding where id=@id", myConn);
            myCommand.Parameters.Add("@name", TextBox1.Text);
            //文字框2显示链接地址
            myCommand.Parameters.Add("@img", TextBox3.Text);
            //文字框3显示图片地址
            myCommand.Parameters.Add("@lianjie", TextBox2.Text);
            // Both radio positions are saved as text in the same way Page_Load parses them back,
            // so the item order in each list decides the stored tu and ding codes.
            myCommand.Parameters.Add("@tu", RadioButtonList1.SelectedIndex.ToString());
            myCommand.Parameters.Add("@ding", RadioButtonList2.SelectedIndex.ToString());
            myCommand.Parameters.Add("@id", (object)id ?? DBNull.Value);
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
            Response.Redirect("admin_glyouqing.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");
        }
    }
    /// <summary>
    /// Only clears the text fields; the radio selections and the stored row stay as they are until
    /// Button1 is clicked.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        TextBox1.Text = "";
        TextBox2.Text = "";
        TextBox3.Text = "";
    }
}
