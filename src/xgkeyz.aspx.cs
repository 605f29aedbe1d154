/*
 * Edit page for one keyz row, picked by the id query-string value. Page_Load runs the same admin
 * gate as the other admin pages. On the first GET only, it loads bt into TextBox1 and turns the
 * stored ding text back into RadioButtonList1's selected position. Button1_Click writes both
 * fields back, again using the list position as the ding value, and returns to admin_keyz.aspx.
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
public partial class admin_admin_xgkeyz : System.Web.UI.Page
{
    //读取关键字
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
            myConn.Close();
            if (temp2 > 0)
            {
                // Skipped on postbacks, so Button1_Click sees the user's edits rather than freshly
                // reloaded values.
                if (!IsPostBack)
                {
                    //读取数据到文本框
                    try
                    {
                        SqlCommand myCommand = new SqlCommand("SELECT * FROM keyz where id=@id ", myConn);
                        myCommand.Parameters.Add("@id", (object)id ?? DBNull.Value);
                        myConn.Open();
                        SqlDataReader myReader = myCommand.ExecuteReader();
                        while (myReader.Read())
                        {
                            TextBox1.Text = myReader["bt"].ToString().Trim();
                            // ding must parse as an integer; non-numeric text throws
                            // FormatException, which the catch reports as a read failure, while a
                            // stored -1 clears the selection.
                            RadioButtonList1.SelectedIndex =Int32.Parse(myReader["ding"].ToString().Trim());
                        }
                        myConn.Close();
                    }
                    catch
                    {
                        myConn.Close();
                        Response.Write("<script language='javascript'>alert('读取失败!') </script>");
                    }
                }
            }
            else
            {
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
    protected void Button1_Click(object sender, EventArgs e)
    {
        //修改关键字
        string id = Request.QueryString["id"];
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            SqlCommand myCommand = new SqlCommand("UPDATE keyz SET bt = @bt,ding=@ding where id=@id ", myConn);
            myCommand.Parameters.Add("@bt", TextBox1.Text);
            // The index is stored as text, so list order decides the code: position 0 saves '0'
            // and position 1 saves '1', which is how Page_Load restores it.
            myCommand.Parameters.Add("@ding", RadioButtonList1.SelectedIndex.ToString());
            // Without an id the WHERE compares with NULL, so nothing is updated and the redirect
            // still happens.
            myCommand.Parameters.Add("@id", (object)id ?? DBNull.Value);
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
            Response.Redirect("admin_keyz.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('修改失败!') </script>");
        }
    }
}
