/*
 * Shows a paged grid of the articles in one category, taken from the lanmu1id query value, and
 * lets an administrator delete, recommend or pin the checked rows. Each request first needs the
 * gwd cookie and a Session name that is found in the admin table. Otherwise the user is sent to
 * admin_login.aspx. On first load, two cascading lists are filled from lanmu: top-level rows have
 * prid '0', and child rows hold their parent's lanmu1id in prid. dbBind then fills GridView1 for
 * the pager's current page. Every action ends by redirecting to admin_lmsearch.aspx with a
 * category id, so the next view is rebuilt from the query string.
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
public partial class admin_admin_search : System.Web.UI.Page
{
    /// <summary>
    /// Checks the login before anything else. A missing cookie or an unknown session name redirects
    /// to the login page.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // Selects the category whose articles are counted for the pager. A missing value is sent
        // to SQL as an empty string.
        string lanmu1 = Request.QueryString["lanmu1id"];
        HttpCookie myCookie = Request.Cookies["gwd"];
        if (myCookie != null)
        {
            string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string name = (string)Session["name"];

            SqlConnection myConnection = new SqlConnection(ConnectionString);
            string sql = "SELECT count(*) FROM admin where name=@name";
            SqlCommand myCommand = new SqlCommand(sql, myConnection);
            // A null Session name is sent as an empty string rather than as a null parameter.
            myCommand.Parameters.Add("@name", name ?? "");
            myConnection.Open();
            int readnum = Convert.ToInt32(myCommand.ExecuteScalar());
            myConnection.Close();
            // Any matching admin row counts as logged in.
            if (readnum > 0)
            {
                // Binding runs only on the first request, so postbacks from the lists, buttons and
                // pager keep the user's current selections.
                if (!IsPostBack)
                {
                    try
                    {
                        string pr = "";
                        SqlCommand myCommand1 = new SqlCommand("select * from lanmu where prid='0' ORDER BY lanmu1id DESC", myConnection);
                        myConnection.Open();
                        SqlDataReader myReader1 = myCommand1.ExecuteReader();
                        // Only the last row read is kept. With the descending order this is the
                        // smallest lanmu1id. For example, top-level ids 9, 5 and 3 leave pr = "3".
                        // No top-level rows leave pr empty.
                        while (myReader1.Read())
                        {
                            pr = myReader1["lanmu1id"].ToString().Trim();
                        }
                        myReader1.Close();

                        SqlCommand mylmkm2 = new SqlCommand("select * from lanmu where prid=@prid", myConnection);
                        mylmkm2.Parameters.Add("@prid", pr);
                        // ExecuteScalar returns the first column of the first child row, or null
                        // when there is none. Convert.ToInt32 turns null into 0, so an empty
                        // result hides DropDownList2.
                        int readnum2 = Convert.ToInt32(mylmkm2.ExecuteScalar());
                        if (readnum2 > 0)
                        {
                            this.DropDownList2.Visible = true;
                            SqlDataAdapter myadapter = new SqlDataAdapter(mylmkm2);
                            DataSet mydataset1 = new DataSet();
                            myadapter.Fill(mydataset1, "lanmu1");
                            this.DropDownList2.DataSource = mydataset1.Tables["lanmu1"].DefaultView;
                            this.DropDownList2.DataValueField = "lanmu1id";
                            this.DropDownList2.DataTextField = "name";
                            this.DropDownList2.DataBind();

                        }
                        else
                        {
                            this.DropDownList2.Visible = false;
                        }

                        // DropDownList1 shows every top-level category, with the name as text and
                        // lanmu1id as value.
                        SqlCommand mylmkm = new SqlCommand("select * from lanmu where prid='0'", myConnection);
                        SqlDataAdapter myadapter2 = new SqlDataAdapter(mylmkm);
                        DataSet mydataset3 = new DataSet();
                        myadapter2.Fill(mydataset3, "lanmu1");
                        this.DropDownList1.DataSource = mydataset3.Tables["lanmu1"].DefaultView;
                        this.DropDownList1.DataValueField = "lanmu1id";
                        this.DropDownList1.DataTextField = "name";
                        this.DropDownList1.DataBind();

                        SqlCommand myCommand3 = new SqlCommand("SELECT count(*) FROM wenzhang where lanmu=@lanmu", myConnection);
                        myCommand3.Parameters.Add("@lanmu", lanmu1 ?? "");
                        // dbBind uses its own connection, so this call does not depend on
                        // myConnection being open. The grid is bound before the total is set.
                        dbBind();
                        // The pager needs the full article count of the category to work out how
                        // many pages exist. The grid itself holds only one page.
                        this.AspNetPager1.RecordCount = Convert.ToInt32(myCommand3.ExecuteScalar());
                        myConnection.Close();
                    }
                    catch
                    {
                        // Any failure while loading the lists or grid closes the shared connection
                        // and shows a browser alert instead of an error page.
                        myConnection.Close();
                        Response.Write("<script language='javascript'>alert('读取失败!') </script>");
                    }
                }

            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
            // Reached only when no redirect happened, since Response.Redirect ends the response.
            // Each visit by an admin moves the cookie's expiry to five hours from now.
            myCookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(myCookie);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }


    /// <summary>
    /// Loads one page of the category's articles, newest id first, into GridView1. Both first load
    /// and page changes call it.
    /// </summary>
    private void dbBind()
    {
        string lanmu1 = Request.QueryString["lanmu1id"];
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        SqlCommand myCommand = new SqlCommand("select * from wenzhang where lanmu=@lanmu ORDER BY id DESC", myConnection);
        myCommand.Parameters.Add("@lanmu", lanmu1 ?? "");
        myConnection.Open();
        SqlDataAdapter myadapter = new SqlDataAdapter(myCommand);
        DataSet mydataset1 = new DataSet();
        // Fill skips PageSize × (CurrentPageIndex − 1) rows and keeps at most PageSize rows. For
        // example, PageSize 10 on page 3 skips 20 rows and returns rows 21–30.
        myadapter.Fill(mydataset1, AspNetPager1.PageSize * (AspNetPager1.CurrentPageIndex - 1), AspNetPager1.PageSize, "wenzhang");
        GridView1.DataSource = mydataset1.Tables["wenzhang"];
        GridView1.DataBind();
        myConnection.Close();
    }


    /// <summary>
    /// Deletes every article whose row checkbox is ticked. The id comes from the grid's DataKeys at
    /// the same row index.
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)  //删除
    {
        string lanmu1 = Request.QueryString["lanmu1id"];
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);

        try
        {
            for (int i = 0; i < (this.GridView1.Rows.Count); i++)
            {
                CheckBox ch1 = (CheckBox)this.GridView1.Rows[i].FindControl("CheckBox1");
                if (ch1.Checked)
                {
                    // The connection is opened and closed once per checked row. Rows are handled
                    // one by one, and there is no transaction, so rows deleted before a failure
                    // stay deleted.
                    SqlCommand myCommand = new SqlCommand("delete from wenzhang where id=@id", myConnection);
                    myCommand.Parameters.Add("@id", this.GridView1.DataKeys[i].Value);
                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
            // Reloads the same category so the grid shows the rows that remain.
            Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1);
        }
        catch
        {
            myConnection.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }
    }

    /// <summary>
    /// Marks the checked articles as recommended. In this code tui "0" means recommended and
    /// Button4 sets it back to "1".
    /// </summary>
    protected void Button2_Click(object sender, EventArgs e)  //推荐
    {
        string lanmu1 = Request.QueryString["lanmu1id"];
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);

        try
        {
            for (int i = 0; i < (this.GridView1.Rows.Count); i++)
            {
                CheckBox ch1 = (CheckBox)this.GridView1.Rows[i].FindControl("CheckBox1");
                if (ch1.Checked)
                {

                    SqlCommand myCommand = new SqlCommand("UPDATE wenzhang SET tui = @tui where id=@id", myConnection); myCommand.Parameters.Add("@tui", "0");
                    myCommand.Parameters.Add("@id", this.GridView1.DataKeys[i].Value);
                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
            Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1);
        }
        catch
        {
            myConnection.Close();
            Response.Write("<script language='javascript'>alert('推荐失败!') </script>");
        }
    }

    /// <summary>
    /// Pins the checked articles by setting ding to "0". Button5 restores "1".
    /// </summary>
    protected void Button3_Click(object sender, EventArgs e)  //置顶
    {
        string lanmu1 = Request.QueryString["lanmu1id"];
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);

        try
        {
            for (int i = 0; i < (this.GridView1.Rows.Count); i++)
            {
                CheckBox ch1 = (CheckBox)this.GridView1.Rows[i].FindControl("CheckBox1");
                if (ch1.Checked)
                {

                    SqlCommand myCommand = new SqlCommand("UPDATE wenzhang SET ding = @ding where id=@id", myConnection);
                    myCommand.Parameters.Add("@ding", "0");
                    myCommand.Parameters.Add("@id", this.GridView1.DataKeys[i].Value);
                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
            Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1);
        }
        catch
        {
            myConnection.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");
        }
    }

    /// <summary>
    /// Removes the recommendation by setting tui back to "1" on the checked rows.
    /// </summary>
    protected void Button4_Click(object sender, EventArgs e)  //取消推荐
    {
        string lanmu1 = Request.QueryString["lanmu1id"];
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);

        try
        {
            for (int i = 0; i < (this.GridView1.Rows.Count); i++)
            {
                CheckBox ch1 = (CheckBox)this.GridView1.Rows[i].FindControl("CheckBox1");
                if (ch1.Checked)
                {

                    SqlCommand myCommand = new SqlCommand("UPDATE wenzhang SET tui = @tui where id=@id", myConnection);
                    myCommand.Parameters.Add("@tui", "1");
                    myCommand.Parameters.Add("@id", this.GridView1.DataKeys[i].Value);
                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
            Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1);
        }
        catch
        {
            myConnection.Close();
            Response.Write("<script language='javascript'>alert('取消推荐失败!') </script>");
        }
    }

    /// <summary>
    /// Unpins the checked articles by setting ding back to "1".
    /// </summary>
    protected void Button5_Click(object sender, EventArgs e)   //取消置顶
    {
        string lanmu1 = Request.QueryString["lanmu1id"];
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);

        try
        {
            for (int i = 0; i < (this.GridView1.Rows.Count); i++)
            {
                CheckBox ch1 = (CheckBox)this.GridView1.Rows[i].FindControl("CheckBox1");
                if (ch1.Checked)
                {

                    SqlCommand myCommand = new SqlCommand("UPDATE wenzhang SET ding = @ding where id=@id", myConnection);
                    myCommand.Parameters.Add("@ding", "1");
                    myCommand.Parameters.Add("@id", this.GridView1.DataKeys[i].Value);
                    myConnection.Open();
                    myCommand.ExecuteNonQuery();
                    myConnection.Close();
                }
            }
            Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1);
        }
        catch
        {
            myConnection.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");
        }
    }


    /// <summary>
    /// Turns the names selected in the two lists back into a lanmu1id and reloads the page for that
    /// category.
    /// </summary>
    protected void Button6_Click(object sender, EventArgs e)  //搜索
    {
        string lanmu1 = "";
        string pr = "";
        string sql;
        string lmname;
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        myConnection.Open();
        // Finds the selected top-level category by its display name. If names repeat, the last
        // matching row wins.
        SqlCommand myCommand1 = new SqlCommand("select * from lanmu where name=@name and prid='0'", myConnection);
        myCommand1.Parameters.Add("@name", DropDownList1.SelectedItem.ToString());
        SqlDataReader myReader1 = myCommand1.ExecuteReader();
        while (myReader1.Read())
        {
            pr = myReader1["lanmu1id"].ToString().Trim();
        }
        myReader1.Close();
        SqlCommand mylmkm2 = new SqlCommand("select * from lanmu where prid=@prid", myConnection);
        mylmkm2.Parameters.Add("@prid", pr);
        int readnum2 = Convert.ToInt32(mylmkm2.ExecuteScalar());
        // If the top-level category has child rows, the search target is the selected child in
        // DropDownList2. Otherwise it is the top-level category itself.
        if (readnum2 > 0)
        {
            sql = "SELECT * FROM lanmu where name=@name and prid=@prid";
            lmname = this.DropDownList2.SelectedItem.ToString();
        }
        else
        {
            sql = "SELECT * FROM lanmu where name=@name and prid='0'";
            lmname = this.DropDownList1.SelectedItem.ToString();
        }
        SqlCommand myCommand = new SqlCommand(sql, myConnection);
        myCommand.Parameters.Add("@name", lmname);
        // @prid is always added, even though the top-level query does not use it.
        myCommand.Parameters.Add("@prid", pr);
        SqlDataReader myReader = myCommand.ExecuteReader();
        // When nothing matches, lanmu1 stays empty and the redirect carries an empty lanmu1id.
        while (myReader.Read())
        {
            lanmu1 = myReader["lanmu1id"].ToString().Trim();
        }
        myReader.Close();
        myConnection.Close();
        Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1);
    }


    /// <summary>
    /// Refills DropDownList2 with the children of the newly chosen top-level category, or hides it
    /// when there are none.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        string ConnectionString = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection myConnection = new SqlConnection(ConnectionString);
        string sql;
        string pr = "";
        sql = "SELECT * FROM lanmu where name=@name and prid='0'";

        SqlCommand myCommand = new SqlCommand(sql, myConnection);
        myCommand.Parameters.Add("@name", this.DropDownList1.SelectedItem.ToString());
        myConnection.Open();
        SqlDataReader myReader = myCommand.ExecuteReader();
        while (myReader.Read())
        {
            // The lookup by name runs outside the try block, so a failure here is not turned into
            // the alert.
            pr = myReader["lanmu1id"].ToString().Trim();
        }
        myReader.Close();
        try
        {
            SqlCommand mylmkm = new SqlCommand("select * from lanmu where prid=@prid", myConnection);
            mylmkm.Parameters.Add("@prid", pr);
            int readnum = Convert.ToInt32(mylmkm.ExecuteScalar());
            // The same ExecuteScalar-to-zero check as on first load decides whether the child list
            // is shown.
            if (readnum > 0)
            {
                this.DropDownList2.Visible = true;
                SqlDataAdapter myadapter = new SqlDataAdapter(mylmkm);
                DataSet mydataset1 = new DataSet();
                myadapter.Fill(mydataset1, "lanmu");
                this.DropDownList2.DataSource = mydataset1.Tables["lanmu"].DefaultView;
                this.DropDownList2.DataValueField = "lanmu1id";
                this.DropDownList2.DataTextField = "name";
                this.DropDownList2.DataBind();
            }
            else
            {
                this.DropDownList2.Visible = false;
            }
        }
        catch
        {
            Response.Write("<script language='javascript'>alert('读取失败!') </script>");
        }
        myConnection.Close();
    }
    protected void Button7_Click(object sender, EventArgs e)
    {

        // Sends the keyword to the word-search page. UrlEncode keeps spaces and symbols intact in
        // the query value.
        Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(this.TextBox1.Text));

    }
    /// <summary>
    /// Rebinds the grid with the pager's current index. The record count set on first load is kept.
    /// </summary>
    protected void AspNetPager1_PageChanged(object sender, EventArgs e)
    {
        dbBind();
    }
}
