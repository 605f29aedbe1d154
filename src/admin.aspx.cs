/*
 * Admin-account page that checks access on every request and lets an admin add or remove admin
 * accounts. Access needs the gwd cookie and a Session name that exists in the admin table;
 * otherwise the browser goes to admin_login.aspx, and a passing check moves the cookie's expiry
 * five hours ahead. Button1_Click adds an account after a duplicate-name check, storing the
 * password through MD5 and the creation time as text. Button2_Click deletes every admin whose grid
 * row is ticked. Each database step opens its own SqlConnection from the Pubs connection string
 * and closes it straight after, and successful actions redirect back to admin_tjzh.aspx.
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
public partial class admin_admin_tjzh : System.Web.UI.Page
{
    protected void Page_Load(object sender, EventArgs e)
    {
        // Only the cookie's presence is tested; its value is never read in this method.
        HttpCookie cookies = Request.Cookies["gwd"];
        if (cookies != null)
        {
            string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string username = (string)Session["name"];
            SqlConnection myConn = new SqlConnection(csname);
            string gwd = "SELECT count(*) FROM admin where name=@name";
            SqlCommand myCommand3 = new SqlCommand(gwd, myConn);
            // A missing session name is sent as DBNull, and name=NULL matches no row in SQL, so
            // the count is 0 and the user is redirected to the login page.
            myCommand3.Parameters.Add("@name", (object)username ?? DBNull.Value);
            myConn.Open();
            int temp2 = Convert.ToInt32(myCommand3.ExecuteScalar());
            myConn.Close();
            if (temp2 > 0)
            {
                Response.Write("");
            }
            else
            {
                // Response.Redirect ends the response, so the cookie refresh below only runs for a
                // user found in admin.
                Response.Redirect("admin_login.aspx");
            }
            // Sliding expiry: re-adding the cookie with a later Expires sends it back to the
            // browser, so each authorised page view keeps the login alive for another five hours.
            cookies.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookies);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }
    /// <summary>
    /// Encodes the text with the system's default code page before hashing, so the same text can
    /// give different bytes on servers with different code pages; each byte visited is written as
    /// lowercase hex, and PadLeft adds the leading zero for values below 0x10, so 0x0a becomes
    /// "0a".
    /// </summary>
    public string MD5(string strPwd)
    {
        System.Security.Cryptography.MD5CryptoServiceProvider myMD5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
        byte[] bytValue, bytHash;
        bytValue = System.Text.Encoding.Default.GetBytes(strPwd);
        bytHash = myMD5.ComputeHash(bytValue);
        myMD5.Clear();
        string sTemp = "";
        for (int i = 0; i < bytHash.Length - 1; i++)
        {
            sTemp += bytHash[i].ToString("x").PadLeft(2, '0');
        }
        return sTemp;
    }
    protected void Button1_Click(object sender, EventArgs e)
    {
        string name = TextBox1.Text; 
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString; 
        SqlConnection myConn = new SqlConnection(csname);
        //查询是否有相同的用户名
        SqlCommand myCommand1 = new SqlCommand("Select count(*) from admin where name=@name", myConn);
        // The duplicate check compares the trimmed name.
        myCommand1.Parameters.Add("@name", name.Trim());
        myConn.Open();
        int temp = Convert.ToInt32(myCommand1.ExecuteScalar());
        myConn.Close();
        if (temp > 0)
        {
            Response.Write("<script language='javascript'>alert('用户名存在!') </script>");
            TextBox1.Text = "";
        }
        else
        {
            string time;
            // Stored as text in the server's current culture format, not passed as a DateTime
            // parameter.
            time = System.DateTime.Now.ToString();
            string pw = MD5(TextBox2.Text);
            SqlConnection myConn2 = new SqlConnection(csname);
            try
            {
                SqlCommand myCommand = new SqlCommand("INSERT INTO admin(name,Password,time)VALUES (@name,@Password,@time)", myConn2);
                myCommand.Parameters.Add("@name", TextBox1.Text);
                myCommand.Parameters.Add("@Password", pw);
                myCommand.Parameters.Add("@time", time);
                myConn2.Open();
                myCommand.ExecuteNonQuery();
                myConn2.Close();
                // Redirecting reloads the page with a GET, so refreshing the browser afterwards
                // does not repeat the insert.
                Response.Redirect("admin_tjzh.aspx");
            }
            catch
            {
                myConn2.Close();
                Response.Write("<script language='javascript'>alert('提交失败!') </script>");
            }
        }
    }
    protected void Button2_Click(object sender, EventArgs e)
    {
        string csname = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConn = new SqlConnection(csname);
        try
        {
            // DataKeys[i] belongs to Rows[i], so one index picks both the checkbox and the adminid
            // to delete.
            for (int i = 0; i < GridView1.Rows.Count; i++)
            {
                CheckBox ckb = (CheckBox)GridView1.Rows[i].FindControl("CheckBox1");
                if (ckb.Checked == true)
                {
                    // Each delete runs and commits on its own; if a later one throws, earlier
                    // deletes stay done and the catch shows the failure alert. A row without
                    // CheckBox1 yields null, and reading Checked then throws into the same catch.
                    SqlCommand myCommand = new SqlCommand("delete from admin where adminid=@adminid", myConn);
                    myCommand.Parameters.Add("@adminid", GridView1.DataKeys[i].Value);
                    myConn.Open();
                    myCommand.ExecuteNonQuery();
                    myConn.Close();
                }
            }
            Response.Redirect("admin_tjzh.aspx");
        }
        catch
        {
            myConn.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }
    }
}
