/*
 * Serves an admin page for managing records in the wenzhang table, guarded by a "gwd" cookie plus
 * a session name that must exist in the admin table. On first load it fills DropDownList1 with
 * top-level lanmu rows (prid '0') and DropDownList2 with the children of one of them.
 * DropDownList1_SelectedIndexChanged refills DropDownList2 for the chosen parent, and Button6
 * turns the two selections into a lanmu1id for a redirect to admin_lmsearch.aspx. Buttons 1 to 5
 * apply a delete or a tui/ding flag change to every checked GridView1 row and then redirect back
 * to this page so the grid reloads.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Data.SqlClient;
using System.Web.Configuration;

public class admin_admin_glwz : System.Web.UI.Page
{
    /// <summary>
    /// Control fields bound by name to the page markup; GridView1 rows must contain a CheckBox with
    /// ID "CheckBox1" for the bulk-action handlers.
    /// </summary>
    protected SqlDataSource SqlDataSource1;
    protected DropDownList DropDownList1;
    protected DropDownList DropDownList2;
    protected Button Button6;
    protected TextBox TextBox1;
    protected Button Button7;
    protected GridView GridView1;
    protected CheckBox CheckBox2;
    protected Button Button1;
    protected Button Button2;
    protected Button Button4;
    protected Button Button3;
    protected Button Button5;
    protected HtmlForm form1;

    protected void Page_Load(object sender, EventArgs e)
    {
        // Both checks must pass: a missing cookie or an unknown session name both redirect to the
        // login page. Because Response.Redirect ends the response, the cookie renewal below only
        // runs for a recognised admin.
        HttpCookie mycookies = Request.Cookies["gwd"];
        if (mycookies != null)
        {
            string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string username = (string)Session["name"];
            SqlConnection con = new SqlConnection(connectionString);
            string strsql = "SELECT count(*) FROM admin where name=@name";
            SqlCommand mycom = new SqlCommand(strsql, con);
            // A missing session value becomes an empty string, so the count query still runs and
            // simply finds no admin.
            mycom.Parameters.AddWithValue("@name", username ?? "");
            con.Open();
            int i = Convert.ToInt32(mycom.ExecuteScalar());
            con.Close();
            if (i > 0)
            {
                // List filling happens only on the first request, so posted-back selections in the
                // dropdowns are not overwritten by a rebind.
                if (!IsPostBack)
                {
                    try
                    {
                        string lm1id = "";
                        SqlCommand cmd2id = new SqlCommand("select * from lanmu where prid='0' ORDER BY lanmu1id DESC", con);
                       
                        con.Open();
                        SqlDataReader dr = cmd2id.ExecuteReader();
                        // Each row overwrites lm1id, so the value kept is from the last row of the
                        // descending order, i.e. the smallest top-level lanmu1id; with ids 5, 3, 1
                        // it ends as "1". With no top-level rows it stays "".
                        while (dr.Read())
                        {
                            lm1id = dr["lanmu1id"].ToString().Trim();
                        }
                        dr.Close();
                        SqlCommand cmd2 = new SqlCommand("select * from lanmu where prid=@prid", con);
                        cmd2.Parameters.AddWithValue("@prid", lm1id);
                        // ExecuteScalar yields the first column of the first child row; with no
                        // child rows it returns null, Convert.ToInt32 maps that to 0 and
                        // DropDownList2 is hidden.
                        int result2 = Convert.ToInt32(cmd2.ExecuteScalar());
                        if (result2 > 0)
                        {
                            
                            DropDownList2.Visible = true;
                            // The adapter reuses cmd2 with its @prid parameter, so the list holds
                            // exactly the rows the check above looked at; the connection is
                            // already open and the adapter leaves it open.
                            SqlDataAdapter ad = new SqlDataAdapter(cmd2);
                            DataSet ds = new DataSet();
                            ad.Fill(ds, "lanmu1");
                           
                            DropDownList2.DataSource = ds.Tables["lanmu1"].DefaultView;
                            DropDownList2.DataValueField = "lanmu1id";
                            DropDownList2.DataTextField = "name";

                            DropDownList2.DataBind();
                        }
                        else
                        {
                            DropDownList2.Visible = false;
                        }
                        SqlCommand cmd = new SqlCommand("select * from lanmu where prid='0'", con);
                        SqlDataAdapter ad1 = new SqlDataAdapter(cmd);
                        DataSet ds1 = new DataSet();
                        ad1.Fill(ds1, "lanmu1");
                
                        DropDownList1.DataSource = ds1.Tables["lanmu1"].DefaultView;
                        DropDownList1.DataValueField = "lanmu1id";
                        DropDownList1.DataTextField = "name";

                        DropDownList1.DataBind();  
                        
                        con.Close();
                     
                    }
                    catch
                    {
                        con.Close();

                        // Any failure while loading shows an alert instead of an error page and
                        // leaves the dropdowns empty.
                        Response.Write("<script language='javascript'>alert('读取失败!') </script>");
                    }
                }
            }
            else
            {
                Response.Redirect("admin_login.aspx");
            }
            // Every authorised request pushes the cookie expiry five hours past now, giving a
            // sliding timeout.
            mycookies.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(mycookies);
        }
        else
        {
            Response.Redirect("admin_login.aspx");
        }
    }
    protected void Button1_Click(object sender, EventArgs e) //删除
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {

            // DataKeys[n] is read with the same index as Rows[n], so the key column configured for
            // the grid identifies each checked row. The connection is opened and closed per
            // checked row with no transaction, so rows handled before a failure stay deleted.
            for (int n = 0; n < GridView1.Rows.Count; n++)
            {

                CheckBox chk;
                chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
                if (chk.Checked)
                {
                    SqlCommand cmd1 = new SqlCommand("delete from wenzhang where id=@id", con);
                    cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                    con.Open();
                    cmd1.ExecuteNonQuery();
                    con.Close();

                }
            }
            // Redirecting to the page itself reloads the grid and keeps a browser refresh from
            // reposting the delete.
            Response.Redirect("admin_glwz.aspx");


        }
        catch
        {
            con.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");


        }
    }
    protected void Button2_Click(object sender, EventArgs e) //推荐
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {

            for (int n = 0; n < GridView1.Rows.Count; n++)
            {

                CheckBox chk;
                chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
                if (chk.Checked)
                {
                    SqlCommand cmd1 = new SqlCommand("UPDATE wenzhang SET tui = @tui where id=@id", con);
                    
                    // This handler writes the string "0" to tui, while Button4 writes "1" for the
                    // same column; the two handlers are otherwise identical.
                    cmd1.Parameters.Add("@tui", "0");
                    cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                    con.Open();
                    cmd1.ExecuteNonQuery();
                    con.Close();

                }
            }
            Response.Redirect("admin_glwz.aspx");


        }
        catch
        {
            con.Close();
            Response.Write("<script language='javascript'>alert('推荐失败!') </script>");


        }
    }
    protected void Button3_Click(object sender, EventArgs e)//置顶
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {

            for (int n = 0; n < GridView1.Rows.Count; n++)
            {

                CheckBox chk;
                chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
                if (chk.Checked)
                {
                    SqlCommand cmd1 = new SqlCommand("UPDATE wenzhang SET ding = @ding where id=@id", con);
                    
                    // This handler writes "0" to ding and Button5 writes "1"; as with deletion,
                    // each checked row is updated on its own connection open, and no row is
                    // changed when nothing is checked.
                    cmd1.Parameters.Add("@ding", "0");
                    cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                    con.Open();
                    cmd1.ExecuteNonQuery();
                    con.Close();

                }
            }
            Response.Redirect("admin_glwz.aspx");


        }
        catch
        {
            con.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");


        }
    }
    protected void Button4_Click(object sender, EventArgs e)//取消推荐
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {

            for (int n = 0; n < GridView1.Rows.Count; n++)
            {

                CheckBox chk;
                chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
                if (chk.Checked)
                {
                    SqlCommand cmd1 = new SqlCommand("UPDATE wenzhang SET tui = @tui where id=@id", con);

                  
                    // Writing "1" is the counterpart of Button2's "0".
                    cmd1.Parameters.Add("@tui", "1");
                    cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                    con.Open();
                    cmd1.ExecuteNonQuery();
                    con.Close();

                }
            }
            Response.Redirect("admin_glwz.aspx");


        }
        catch
        {
            con.Close();
            Response.Write("<script language='javascript'>alert('取消推荐失败!') </script>");


        }
    }
    protected void Button5_Click(object sender, EventArgs e)//取消置顶
    {
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        try
        {

            for (int n = 0; n < GridView1.Rows.Count; n++)
            {

                CheckBox chk;
                chk = (CheckBox)GridView1.Rows[n].FindControl("CheckBox1");
                if (chk.Checked)
                {
                    SqlCommand cmd1 = new SqlCommand("UPDATE wenzhang SET ding = @ding where id=@id", con);
                    // Writing "1" is the counterpart of Button3's "0".
                    cmd1.Parameters.Add("@ding", "1");
                    cmd1.Parameters.AddWithValue("@id", GridView1.DataKeys[n].Value);
                    con.Open();
                    cmd1.ExecuteNonQuery();
                    con.Close();

                }
            }
            Response.Redirect("admin_glwz.aspx");


        }
        catch
        {
            con.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");


        }
    }
    protected void Button6_Click(object sender, EventArgs e)
    {
       
        string sql;
        string lmname;
        string lanmu1id = "", prid = "";
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        con.Open();
        // The parent is found by its displayed name rather than its list value; if several
        // top-level rows share the name, the loop keeps the last one's lanmu1id.
        SqlCommand cmd11 = new SqlCommand("select * from lanmu where name=@name and prid='0'",con);
        cmd11.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());

        SqlDataReader dr1 = cmd11.ExecuteReader();
        while (dr1.Read())
        {
            prid = dr1["lanmu1id"].ToString().Trim();
        }
        dr1.Close();
        SqlCommand cmd2 = new SqlCommand("select * from lanmu where prid=@prid", con);
        cmd2.Parameters.AddWithValue("@prid", prid);
        // Same child test as in Page_Load: the first column of the first child row, or 0 when
        // there are none.
        int result2 = Convert.ToInt32(cmd2.ExecuteScalar());
        // With children the search target is the DropDownList2 item under this parent; without
        // children it is the top-level item itself. @prid is added to both queries but only
        // referenced by the first.
        if (result2 > 0)
        {
            sql = "SELECT * FROM lanmu where name=@name and prid=@prid";
            lmname = DropDownList2.SelectedItem.ToString();
        }
        else
        {
            sql = "SELECT * FROM lanmu where name=@name and prid='0'";
            lmname = DropDownList1.SelectedItem.ToString();
        }

        SqlCommand cmd1 = new SqlCommand(sql, con);
        cmd1.Parameters.AddWithValue("@name", lmname);
        cmd1.Parameters.AddWithValue("@prid", prid);
      
        SqlDataReader dr2 = cmd1.ExecuteReader();
        // If no row matches, lanmu1id stays "" and the redirect carries an empty lanmu1id. This
        // handler has no try/catch, so a database error reaches the normal ASP.NET error handling.
        while (dr2.Read())
        {
            lanmu1id = dr2["lanmu1id"].ToString().Trim();
        }
        dr2.Close();
        con.Close();
        Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1id);

    }
    /// <summary>
    /// Runs on a DropDownList1 change and repeats Page_Load's child lookup for the newly chosen
    /// parent, so DropDownList2 always lists the children of the current top-level selection or is
    /// hidden when there are none.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
       
        string connectionString = WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;

        SqlConnection con = new SqlConnection(connectionString);
        string sql;
        string lmd1id = "";
        sql = "SELECT * FROM lanmu where name=@name and prid='0'";
        SqlCommand cmd1 = new SqlCommand(sql, con);
        // Like Button6, the parent is resolved by display text; an unmatched name leaves lmd1id as
        // "", which matches no prid and hides DropDownList2.
        cmd1.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());
        con.Open();
        SqlDataReader dr = cmd1.ExecuteReader();
        while (dr.Read())
        {
            lmd1id = dr["lanmu1id"].ToString().Trim();


        }
        dr.Close();

        try
        {
            SqlCommand cmd2 = new SqlCommand("select * from lanmu where prid=@prid", con);
            cmd2.Parameters.AddWithValue("@prid", lmd1id);
            int result2 = Convert.ToInt32(cmd2.ExecuteScalar());
            if (result2 > 0)
            {
                DropDownList2.Visible = true;
               
                SqlDataAdapter ad = new SqlDataAdapter(cmd2);
                DataSet ds = new DataSet();
                ad.Fill(ds, "lanmu");
                DropDownList2.DataSource = ds.Tables["lanmu"].DefaultView;
                DropDownList2.DataValueField = "lanmu1id";
                DropDownList2.DataTextField = "name";

                DropDownList2.DataBind();

            }
            else
            {
                DropDownList2.Visible = false;
            }
        }
        catch
        {
            // The alert covers only the child query and binding; failures in the parent lookup
            // above are outside this try.
            Response.Write("<script language='javascript'>alert('读取失败!') </script>");


        }
        // Closing after the try/catch covers both the success and the caught-error paths.
        con.Close();
    }
    protected void Button7_Click(object sender, EventArgs e)
    {
        // UrlEncode keeps spaces and reserved characters from breaking the query string; a search
        // for "a b&c" becomes "a+b%26c".
        Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(TextBox1.Text) + "");
    }
}
