/*
 * Edits the site settings kept in the xitong table. Page_Load runs the shared admin check and, on
 * the first load only, fills TextBox1 to TextBox5 from the row with id '1'. Postbacks skip this
 * read, so typed edits survive until Button1_Click writes them back. Button2_Click only empties
 * the five boxes and touches no stored data.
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

public partial class admin_admin_wzxx : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {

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
                // Without this guard every postback would reload the stored values over what the
                // user typed, before Button1_Click could save it.
                if (!IsPostBack)
                {
                    string strsql = "SELECT * FROM xitong where id='1' ";
                    try
                    {
                        // This reuses the connection closed after the admin check; a closed
                        // SqlConnection can be opened again.
                        SqlCommand cmd1 = new SqlCommand(strsql, conn);
                        conn.Open();
                        SqlDataReader sdr = cmd1.ExecuteReader();
                        // If no row has id '1' the boxes stay empty. If several rows share that
                        // id, the last one read wins.
                        while (sdr.Read())
                        {
                            TextBox1.Text = sdr["name"].ToString().Trim();
                            TextBox2.Text = sdr["wangzhi"].ToString().Trim();
                            TextBox3.Text = sdr["beian"].ToString().Trim();
                            TextBox4.Text = sdr["keyz"].ToString().Trim();
                            TextBox5.Text = sdr["neirong"].ToString().Trim();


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
    protected void Button1_Click(object sender, EventArgs e)
    {


        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);

        try
        {
            // The UPDATE has no WHERE clause, so every row of xitong receives these values, not
            // only the row read in Page_Load.
            SqlCommand cmd = new SqlCommand("UPDATE xitong SET wangzhi = @wangzhi, name = @name, beian = @beian, keyz = @keyz, neirong = @neirong" , conn);

            cmd.Parameters.Add("@wangzhi", TextBox2.Text);
            cmd.Parameters.Add("@name", TextBox1.Text);
            cmd.Parameters.Add("@beian", TextBox3.Text);
            cmd.Parameters.Add("@keyz", TextBox4.Text);
            cmd.Parameters.Add("@neirong", TextBox5.Text);
            conn.Open();
            cmd.ExecuteNonQuery();
            conn.Close();
            // Redirecting to the same page makes Page_Load run as a fresh request, so the boxes
            // then show the stored values.
            Response.Redirect("admin_wzxx.aspx");
        }
        catch
        {
            conn.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        // Only the form is cleared; the stored settings stay as they are until Button1 is pressed.
        TextBox1.Text = "";
        TextBox2.Text = "";
        TextBox3.Text = "";
        TextBox4.Text = "";
        TextBox5.Text = "";

    }
}
