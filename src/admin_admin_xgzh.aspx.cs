/*
 * Changes an administrator's password after the same cookie and admin-session check used by the
 * other admin pages. The new password is hashed by MD5 into a hex string and stored on the admin
 * row whose adminid comes from the query string.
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
using System.Security.Cryptography;
public partial class admin_admin_xgzh : System.Web.UI.Page
{
    /// <summary>
    /// Runs on every request. Visitors without the gwd cookie, or whose Session name is not in
    /// admin, are redirected to login, and admins get the cookie expiry moved five hours ahead.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        HttpCookie myCookie = Request.Cookies["gwd"];
        if (myCookie != null)
        {
            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string name = (string)Session["name"];

            SqlConnection myConnection = new SqlConnection(ConnectionString);
            string sql = "SELECT count(*) FROM admin where name=@name";
            SqlCommand myCommand = new SqlCommand(sql, myConnection);
            myCommand.Parameters.Add("@name", name ?? "");
            myConnection.Open();
            int readnum = Convert.ToInt32(myCommand.ExecuteScalar());
            myConnection.Close();
            if (readnum > 0)
            {
                Response.Write("");
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
            myCookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(myCookie);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }


    /// <summary>
    /// Hashes the text with MD5 after encoding it with Encoding.Default, the system's ANSI code
    /// page. The same password can therefore give different bytes on machines with other code
    /// pages.
    /// </summary>
    public string MD5(string strPwd)
    {
        MD5CryptoServiceProvider md5=new MD5CryptoServiceProvider();

        byte[] pwdBytes = System.Text.Encoding.Default.GetBytes(strPwd);
        byte[] resultBytes = md5.ComputeHash(pwdBytes);
        md5.Clear();
        string resultStr = "";
        for (int i = 0; i < resultBytes.Length- 1;i++ )
        {
            // Each byte becomes two lowercase hex digits. For example, 0x0A becomes "0a" after
            // PadLeft.
            resultStr += resultBytes[i].ToString("x").PadLeft(2,'0');
        }
        
        return resultStr;
        
    }


    protected void Button1_Click(object sender, EventArgs e)
    {
        try
        {
            // The plain text is hashed before it reaches SQL, so only the hex string is stored.
            string pwd = MD5(this.TextBox1.Text);
            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            SqlConnection myConnection = new SqlConnection(ConnectionString);
            string sql = "UPDATE admin SET Password = @Password WHERE adminid = @adminid";

            SqlCommand myCommand = new SqlCommand(sql, myConnection);
            myCommand.Parameters.Add("@Password", pwd);
            // A missing adminid is sent as an empty string.
            myCommand.Parameters.Add("@adminid", Request.QueryString["adminid"] ?? "");
            myConnection.Open();
            myCommand.ExecuteNonQuery();
            myConnection.Close();
            // On success, the user goes to admin_tjzh.aspx. Any failure shows the alert and stays
            // on this page.
            Response.Redirect("admin_tjzh.aspx");
        }
        catch
        {
            Response.Write("<script language='javascript'>alert('修改失败!') </script>");
        }
    }
}
