/*
 * Edit page for one lanmu row, chosen by the lanmu1id query-string value. Page_Load repeats the
 * admin gate: it needs the gwd cookie and a Session name found in admin, otherwise the browser
 * goes to admin_login.aspx, and it extends the cookie by five hours. On the first GET only, it
 * fills TextBox1 with the row's name and TextBox2 with its paixu. The two buttons save separately:
 * Button1_Click renames the row after a duplicate-name check, and Button2_Click writes a new paixu
 * number. Both read lanmu1id again from the query string and return to admin_lanmu1.aspx on
 * success.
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
public partial class admin_admin_xglanmu1 : System.Web.UI.Page
{
    //读取栏目用来修改栏目
    protected void Page_Load(object sender, EventArgs e)
    {
        string lanmu1id = Request.QueryString["lanmu1id"];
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
                // Page_Load runs before a click handler on postback, so loading only on the first
                // GET keeps the values the user typed instead of overwriting them with the stored
                // ones.
                if (!IsPostBack)
                {
                    try
                    {
                        SqlCommand myCommand = new SqlCommand("SELECT lanmu1id, prid, name, paixu FROM lanmu where lanmu1id=@lanmu1id ", myConn);
                        // A missing lanmu1id becomes DBNull, which matches no row, so the text
                        // boxes stay empty.
                        myCommand.Parameters.Add("@lanmu1id", (object)lanmu1id ?? DBNull.Value);
                        myConn.Open();
                        SqlDataReader myReader = myCommand.ExecuteReader();
                        // If several rows matched, the last one read would be the one left in the
                        // boxes.
                        while (myReader.Read())
                        {
                            TextBox1.Text = myReader["name"].ToString().Trim();
                            TextBox2.Text= myReader["paixu"].ToString().Trim();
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
        //修改栏目
        string lanmu1id = Request.QueryString["lanmu1id"];
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        // This handler opens one connection and shares it between the duplicate check and the
        // update; the Close after the if/else covers the paths that do not redirect.
        myConn.Open();
        // The name check only looks at rows whose prid is '0' and compares the trimmed text.
        SqlCommand myCommand1 = new SqlCommand("Select count(*) from lanmu where name=@name and prid='0'", myConn);
        myCommand1.Parameters.Add("@name", TextBox1.Text.Trim());
        int temp = Convert.ToInt32(myCommand1.ExecuteScalar());
        if (temp > 0)
        {
            Response.Write("<script language='javascript'>alert('栏目名存在!') </script>");
            // After a clash the box is emptied, so the user has to type a new name.
            TextBox1.Text = "";
        }
        else
        {
            try
            {
                SqlCommand myCommand = new SqlCommand("UPDATE lanmu SET name = @name where lanmu1id=@lanmu1id ", myConn);
                myCommand.Parameters.Add("@name", TextBox1.Text);
                myCommand.Parameters.Add("@lanmu1id", (object)lanmu1id ?? DBNull.Value);
                myCommand.ExecuteNonQuery();
                // Closed before Redirect because the redirect ends the response and the final
                // Close is not reached; closing an already closed SqlConnection does not throw, so
                // the later Close is fine on the other paths.
                myConn.Close();
                Response.Redirect("admin_lanmu1.aspx");
            }
            catch
            {
                Response.Write("<script language='javascript'>alert('修改失败!') </script>");
            }
        }
        myConn.Close();
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        //修改栏目
        string lanmu1id = Request.QueryString["lanmu1id"];
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            SqlCommand myCommand = new SqlCommand("UPDATE lanmu SET paixu = @paixu where lanmu1id=@lanmu1id ", myConn);
            // long.Parse throws on empty or non-numeric text or a value outside the Int64 range
            // before the connection is opened, and the catch turns that into the failure alert
            // with no database change.
            myCommand.Parameters.Add("@paixu", long.Parse(TextBox2.Text));
            myCommand.Parameters.Add("@lanmu1id", (object)lanmu1id ?? DBNull.Value);
            myConn.Open();
            myCommand.ExecuteNonQuery();
            myConn.Close();
            Response.Redirect("admin_lanmu1.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('修改失败!') </script>");
        }
    }
}
