/*
 * Signs administrators in. Page_Load sends an admin who is already known (a "gwd" cookie plus a
 * Session["name"] found in admin) straight to admin_index.aspx. Button1_Click first compares the
 * typed verification code with Session["text1"], then hashes the password with MD5 and looks up
 * admin by name and hash. On a match it stores the name in the "gwd" cookie and in
 * Session["name"], which the other admin pages check, and then redirects.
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

public partial class admin_admin_login : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        System.Web.HttpCookie cookie = Request.Cookies["gwd"];
        if (cookie != null)
        {
            string cookievalue = (string)Session["name"];
            string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
                
            SqlConnection conn = new SqlConnection(strConnection);
            string sql = "SELECT count(*) FROM admin where name=@name";
            SqlCommand cmd = new SqlCommand(sql, conn);
            cmd.Parameters.Add("@name", cookievalue ?? "");
            conn.Open();
            int temp = Convert.ToInt32(cmd.ExecuteScalar());
            conn.Close();

            // When no admin matches, nothing happens here and the login form is shown.
            if (temp > 0)
            {
                cookie.Expires = DateTime.Now.AddHours(5);
                Response.Cookies.Add(cookie);
              
                Response.Redirect("admin_index.aspx");
            }
            

        }
    }
    public string MD5(string strPwd)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider md5Hasher = new System.Security.Cryptography.MD5CryptoServiceProvider();
        // Encoding.Default is the server's ANSI code page, so hashes of non-ASCII passwords depend
        // on that server setting.
        Byte[] data = md5Hasher.ComputeHash(System.Text.Encoding.Default.GetBytes(strPwd));
        md5Hasher.Clear();
        String destString = "";
        for (int i = 0; i < data.Length - 1; i++)
        {
            // Format "x" gives one or two hex digits, and PadLeft keeps every byte two characters
            // wide: 10 gives "a", which is padded to "0a".
            destString += data[i].ToString("x").PadLeft(2, '0');
        }
        return destString;
    }
    protected void Button1_Click(object sender, EventArgs e)
    {

      
        String pass = MD5(TextBox2.Text);

       
        string strConnection = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection conn = new SqlConnection(strConnection);


        String yanzhengma = Session["text1"] as String;
        // When the session holds no code, the null never equals the textbox text, so the check
        // fails.
        if (yanzhengma == TextBox3.Text)
        {
            try
            {
                string strsql;
                strsql = "SELECT * FROM admin where name=@name and Password=@Password ";
                SqlCommand cmd = new SqlCommand(strsql, conn);
                cmd.Parameters.Add("@name", TextBox1.Text);
                cmd.Parameters.Add("@Password", pass);
                conn.Open();
                SqlDataReader sdr = cmd.ExecuteReader();
                // The first matching row signs the user in and redirects, which ends the request.
                // Falling out of the loop means no row matched.
                while (sdr.Read())
                {
                                 
                    HttpCookie cookie = Request.Cookies["gwd"];
                    if (cookie == null)
                    {
                        cookie = new HttpCookie("gwd");
                    }
                    // The cookie is added without Expires, so it lasts only for the browser
                    // session until a guarded page sets an expiry.
                    cookie.Values["name"] = TextBox1.Text;
                    Session["name"] = TextBox1.Text;
                    Response.Cookies.Add(cookie);
                    conn.Close();
                    Response.Redirect("admin_index.aspx");

                }
                conn.Close();
                Response.Write("<script language='javascript'>alert('帐号密码错误!') </script>");
            }
            catch
            {
                conn.Close();
                Response.Write("<script language='javascript'>alert('帐号密码错误!') </script>");
            }

        }
        else
        {
            Response.Write("<script language='javascript'>alert('验证码错误!') </script>");
        }

    }
}
