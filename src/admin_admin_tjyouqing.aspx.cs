/*
 * Adds a link record to the youqing table after the same cookie and admin-session check used by
 * the other admin pages. Button2 clears the text inputs.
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
public partial class admin_admin_tjyouqing : System.Web.UI.Page
{
    /// <summary>
    /// Redirects to admin_login.aspx when the gwd cookie is missing or the Session name is not in
    /// the admin table. For an admin, it extends the cookie to five hours.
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
    /// Inserts one youqing row from the three text boxes and the two radio lists, then reloads the
    /// page so the form starts fresh.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);

        try
        {
            SqlCommand myCommand = new SqlCommand("INSERT INTO youqing(name,img,lianjie,tu,ding)VALUES (@name,@img,@lianjie,@tu,@ding)", myConnection);
            myCommand.Parameters.Add("@name", this.TextBox1.Text);

            myCommand.Parameters.Add("@img", this.TextBox3.Text);
            myCommand.Parameters.Add("@lianjie", this.TextBox2.Text);
            // tu and ding store the selected option's position as text. For example, the second
            // option gives "1", and no selection gives "-1".
            myCommand.Parameters.Add("@tu", this.RadioButtonList1.SelectedIndex.ToString());
            myCommand.Parameters.Add("@ding", this.RadioButtonList2.SelectedIndex.ToString());
            myConnection.Open();
            myCommand.ExecuteNonQuery();

            myConnection.Close();
            // Reached only after a successful insert. Any failure skips it and shows the alert
            // instead.
            Response.Redirect("admin_tjyouqing.aspx");
        }
        catch
        {
            myConnection.Close();
            Response.Write("<script language='javascript'>alert('提交失败!') </script>");

        }
    }
    /// <summary>
    /// Resets only the text boxes. The radio lists keep their selections.
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)
    {
        this.TextBox1.Text = "";
        this.TextBox2.Text = "";
        this.TextBox3.Text = "";
    }
}
