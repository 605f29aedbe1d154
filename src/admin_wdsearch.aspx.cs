/*
 * Serves an admin search over wenzhang rows whose bt contains the query-string term wd, with
 * paging, batch actions and a jump to category search. Every request repeats the cookie and
 * admin-table check, and only a first GET fills the two lanmu category lists and the pager. dbBind
 * loads one page of matches into GridView1 from AspNetPager1's PageSize and CurrentPageIndex, and
 * reruns on each page change. The batch buttons act on ticked rows and redirect back with the same
 * wd, while Button6 turns the category selection into a lanmu1id for admin_lmsearch.aspx.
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
using System.Data.OleDb;

public partial class admin_admin_wdsearch : System.Web.UI.Page{
     
    protected void Page_Load(object sender, EventArgs e){
        String sq = Request.QueryString["wd"];
        HttpCookie cookie = Request.Cookies["gwd"];
        if(cookie != null){
            string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            string username = (string)Session["name"];
            SqlConnection mycon = new SqlConnection(conn);
            string sql2 = "SELECT count(*) FROM admin where name=@name";
            SqlCommand cmd2 = new SqlCommand(sql2, mycon); 
            cmd2.Parameters.AddWithValue("@name", (object)username ?? DBNull.Value);
            mycon.Open();
            int result = Convert.ToInt32(cmd2.ExecuteScalar());
            mycon.Close();
            if (result > 0){
                // Lists and pager are built only on the first load, so postbacks don't rebind and
                // lose the ticks and selections the handlers act on.
                if (!IsPostBack) {
                    try {
                        String prid = "";
                        SqlCommand cmd3 = new SqlCommand("select * from lanmu where prid='0' ORDER BY lanmu1id DESC", mycon);
                        mycon.Open();
                        SqlDataReader sdr3 = cmd3.ExecuteReader();
                        // Each read overwrites prid, so it ends as the last row of the DESC order,
                        // the smallest top-level lanmu1id: with rows 5, 3, 1 it ends as "1". If
                        // there are no rows it stays empty.
                        while (sdr3.Read()){ 
                            prid= sdr3["lanmu1id"].ToString().Trim(); 
                        }
                        sdr3.Close();

                        SqlCommand cmdlanmu2 = new SqlCommand("select * from lanmu where prid=@prid", mycon);
                        cmdlanmu2.Parameters.AddWithValue("@prid", prid);
                        // ExecuteScalar returns the first column of the first child row, or null
                        // when there is none, which Convert.ToInt32 turns into 0. So no children
                        // hides DropDownList2.
                        int result2 = Convert.ToInt32(cmdlanmu2.ExecuteScalar());
                        if (result2 > 0){
                            DropDownList2.Visible = true;
                            // The adapter reruns cmdlanmu2 on the connection that is already open
                            // and leaves it open.
                            SqlDataAdapter da2 = new SqlDataAdapter(cmdlanmu2);
                            DataSet ds2 = new DataSet();
                            da2.Fill(ds2, "lanmu1");
                            DropDownList2.DataSource = ds2.Tables["lanmu1"].DefaultView;
                            DropDownList2.DataValueField = "lanmu1id";
                            DropDownList2.DataTextField = "name";
                            DropDownList2.DataBind();
                        }
                        else{
                            DropDownList2.Visible = false;
                        }

                        // DropDownList1 lists every top-level category (prid '0'). The query has
                        // no ORDER BY, so the order is whatever the database returns.
                        SqlCommand cmdlanmu1 = new SqlCommand("select * from lanmu where prid='0'", mycon);
                        SqlDataAdapter da1 = new SqlDataAdapter(cmdlanmu1);
                        DataSet ds1 = new DataSet();
                        da1.Fill(ds1, "lanmu1");
                        DropDownList1.DataSource = ds1.Tables["lanmu1"].DefaultView;
                        DropDownList1.DataValueField = "lanmu1id";
                        DropDownList1.DataTextField = "name";
                        DropDownList1.DataBind();

                        // The count uses the same "%term%" pattern as dbBind, so the pager's total
                        // matches the rows the grid pages through.
                        SqlCommand com = new SqlCommand("SELECT count(*) FROM wenzhang where bt like @wd", mycon);
                        com.Parameters.AddWithValue("@wd", "%" + sq + "%");
                        // dbBind opens its own connection, so it can run while mycon is still open
                        // here.
                        dbBind();
                        AspNetPager1.RecordCount = Convert.ToInt32(com.ExecuteScalar());
                        mycon.Close();
                    }
                    catch {
                        mycon.Close();
                        // Any failure while building the lists or the pager becomes one alert and
                        // closes the connection. The cookie renewal below still runs.
                        Response.Write("<script language='javascript'>alert('读取失败!') </script>");
                    }
                }
            }
            else{
                Response.Redirect("admin_login.aspx");
            }
            // Only verified admins reach this point, since the redirect above ends the response.
            // Each request renews the cookie for five hours.
            cookie.Expires = DateTime.Now.AddHours(5);
            Response.Cookies.Add(cookie);
            return;
        }
        Response.Redirect("admin_login.aspx");
    }
//-------------------------------------绑定文章--------------------------------------------
    void dbBind(){
        // A missing wd arrives as null, not "", so it skips this branch. The pattern then becomes
        // "%%", which matches every non-null bt.
        String sq = Request.QueryString["wd"];
        if (sq == ""){
            Response.Write("");
        }
        else {
            string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            SqlConnection mycon = new SqlConnection(conn);
            SqlCommand cmd2 = new SqlCommand("select * from wenzhang where bt like @wd ORDER BY id DESC", mycon);
            cmd2.Parameters.AddWithValue("@wd", "%" + sq + "%");
            mycon.Open();
            SqlDataAdapter da2 = new SqlDataAdapter(cmd2);
            DataSet ds2 = new DataSet();
            // Only the current page is filled, starting at record PageSize × (CurrentPageIndex −
            // 1). With PageSize 10 on page 3 this skips 20 rows and loads the next 10 of the DESC
            // order.
            da2.Fill(ds2, AspNetPager1.PageSize * (AspNetPager1.CurrentPageIndex - 1), AspNetPager1.PageSize, "wenzhang");
            GridView1.DataSource = ds2.Tables["wenzhang"];
            GridView1.DataBind();
            mycon.Close();
        }
    }
    protected void Button1_Click(object sender, EventArgs e){
        String s1 = Request.QueryString["wd"];
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        try {
            SqlCommand cmd; 
            // Rows are matched to database ids through GridView1.DataKeys at the same index. Each
            // delete opens and closes the connection, so earlier deletes stay done if a later one
            // fails.
            for (int x = 0; x < GridView1.Rows.Count; x++){
                CheckBox cb = (CheckBox)GridView1.Rows[x].FindControl("CheckBox1");
                if (cb.Checked){
                    cmd = new SqlCommand("delete from wenzhang where id=@id", mycon); 
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[x].Value);
                    mycon.Open(); 
                    cmd.ExecuteNonQuery(); 
                    mycon.Close();
                }
            }

            // Redirecting with the encoded term reloads the search as a fresh GET, so the grid and
            // pager rebuild without the removed rows.
            Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(s1));
        }
        catch{
            mycon.Close();
            Response.Write("<script language='javascript'>alert('删除失败!') </script>");
        }
    }
    protected void Button2_Click(object sender, EventArgs e){
        String s1 = Request.QueryString["wd"];
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        try {
            SqlCommand cmd; 
            for (int x = 0; x < GridView1.Rows.Count; x++){
                CheckBox cb = (CheckBox)GridView1.Rows[x].FindControl("CheckBox1");
                if (cb.Checked){
                    // Button2 writes "0" to tui for the ticked rows, and Button4 writes "1", using
                    // the same row matching and redirect.
                    cmd = new SqlCommand("UPDATE wenzhang SET tui = @tui where id=@id", mycon); 
                    cmd.Parameters.AddWithValue("@tui", "0");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[x].Value);
                    mycon.Open(); 
                    cmd.ExecuteNonQuery(); 
                    mycon.Close();
                }
            }
            Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(s1));
        }
        catch{
            mycon.Close();
            Response.Write("<script language='javascript'>alert('推荐失败!') </script>");
        }

    }
    protected void Button3_Click(object sender, EventArgs e){
        String s1 = Request.QueryString["wd"];
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        try {
            SqlCommand cmd; 
            for (int x = 0; x < GridView1.Rows.Count; x++){
                CheckBox cb = (CheckBox)GridView1.Rows[x].FindControl("CheckBox1");
                if (cb.Checked){
                    // Button3 and Button5 do the same for ding, writing "0" and "1".
                    cmd = new SqlCommand("UPDATE wenzhang SET ding = @ding where id=@id", mycon); 
                    cmd.Parameters.AddWithValue("@ding", "0");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[x].Value);
                    mycon.Open(); 
                    cmd.ExecuteNonQuery(); 
                    mycon.Close();
                }
            }
            Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(s1));
        }
        catch{
            mycon.Close();
            Response.Write("<script language='javascript'>alert('置顶失败!') </script>");
        }

    }
    protected void Button4_Click(object sender, EventArgs e){
        String s1 = Request.QueryString["wd"];
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        try {
            SqlCommand cmd; 
            for (int x = 0; x < GridView1.Rows.Count; x++){
                CheckBox cb = (CheckBox)GridView1.Rows[x].FindControl("CheckBox1");
                if (cb.Checked){
                    cmd = new SqlCommand("UPDATE wenzhang SET tui = @tui where id=@id", mycon); 
                    cmd.Parameters.AddWithValue("@tui", "1");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[x].Value);
                    mycon.Open(); 
                    cmd.ExecuteNonQuery(); 
                    mycon.Close();
                }
            }
            Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(s1));
        }
        catch{
            mycon.Close();
            Response.Write("<script language='javascript'>alert('取消推荐失败!') </script>");
        }
    }
    protected void Button5_Click(object sender, EventArgs e){
        String s1 = Request.QueryString["wd"];
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        try {
            SqlCommand cmd; 
            for (int x = 0; x < GridView1.Rows.Count; x++){
                CheckBox cb = (CheckBox)GridView1.Rows[x].FindControl("CheckBox1");
                if (cb.Checked){
                    cmd = new SqlCommand("UPDATE wenzhang SET ding = @ding where id=@id", mycon); 
                    cmd.Parameters.AddWithValue("@ding", "1");
                    cmd.Parameters.AddWithValue("@id", GridView1.DataKeys[x].Value);
                    mycon.Open(); 
                    cmd.ExecuteNonQuery(); 
                    mycon.Close();
                }
            }
            Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(s1));
        }
        catch{
            mycon.Close();
            Response.Write("<script language='javascript'>alert('取消置顶失败!') </script>");
        }
    }
//-------------------------------------栏目搜索--------------------------------------------
    protected void Button6_Click(object sender, EventArgs e){
        // Turns the category lists into one lanmu1id. The top-level row named in DropDownList1
        // gives prid. If that row has children, the child named in DropDownList2 under prid is
        // used, otherwise the top-level row itself.
        String prid = "";
        String lanmu1id = "";
        String ss;
        String skw;

        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        mycon.Open(); 
        SqlCommand cmdlanmu1 = new SqlCommand("select * from lanmu where name=@name and prid='0'", mycon);
        // The lookup uses display text, not the list's value field. Two top-level rows with the
        // same name resolve to whichever is read last.
        cmdlanmu1.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());
        SqlDataReader sdr3 = cmdlanmu1.ExecuteReader();
        while (sdr3.Read()){ 
            prid= sdr3["lanmu1id"].ToString().Trim(); 
        }
        sdr3.Close();

        SqlCommand cmdlanmu2 = new SqlCommand("select * from lanmu where prid=@prid", mycon);
        cmdlanmu2.Parameters.AddWithValue("@prid", prid);
        // This is the same child test as on first load: no child rows gives null, which becomes 0
        // and selects the top-level branch.
        int result2 = Convert.ToInt32(cmdlanmu2.ExecuteScalar());

        if (result2  > 0){
            ss = "SELECT * FROM lanmu where name=@name and prid=@prid";
            skw = DropDownList2.SelectedItem.ToString();
        }
        else{
            ss = "SELECT * FROM lanmu where name=@name and prid='0'";
            skw = DropDownList1.SelectedItem.ToString();
        }
        SqlCommand cmdlanmu = new SqlCommand(ss, mycon);
        cmdlanmu.Parameters.AddWithValue("@name", skw);
        // @prid is supplied for both query strings, though the top-level one doesn't reference it.
        cmdlanmu.Parameters.AddWithValue("@prid", prid);
        SqlDataReader sdrlanmu = cmdlanmu.ExecuteReader();
        while (sdrlanmu.Read()){ 
            lanmu1id= sdrlanmu["lanmu1id"].ToString().Trim(); 
        }
        sdrlanmu.Close();

        mycon.Close();

 
        // If no row matched, lanmu1id is still empty and the redirect passes an empty value.
        Response.Redirect("admin_lmsearch.aspx?lanmu1id=" + lanmu1id);
    }
    /// <summary>
    /// Runs when the DropDownList1 selection changes. It rebuilds DropDownList2 with the children
    /// of the newly chosen top-level category, or hides it when there are none.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e){
        string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
        SqlConnection mycon = new SqlConnection(conn);
        string ss;
        String prid = "";
        ss = "SELECT * FROM lanmu where name=@name and prid='0'";
 
        SqlCommand cmdlanmu1 = new SqlCommand(ss, mycon);
        cmdlanmu1.Parameters.AddWithValue("@name", DropDownList1.SelectedItem.ToString());
        mycon.Open(); 
        SqlDataReader sdrlanmu1 = cmdlanmu1.ExecuteReader();
        while (sdrlanmu1.Read()){ 
            prid= sdrlanmu1["lanmu1id"].ToString().Trim(); 
        }
        // The reader is closed before cmdlanmu2 runs because an open SqlDataReader normally blocks
        // other commands on the same connection.
        sdrlanmu1.Close();

        try {
            SqlCommand cmdlanmu2 = new SqlCommand("select * from lanmu where prid=@prid", mycon);
            cmdlanmu2.Parameters.AddWithValue("@prid", prid);
            int result2 = Convert.ToInt32(cmdlanmu2.ExecuteScalar());
            if (result2 > 0){
                DropDownList2.Visible = true;
                SqlDataAdapter da2 = new SqlDataAdapter(cmdlanmu2);
                DataSet ds2 = new DataSet();
                da2.Fill(ds2, "lanmu");
                DropDownList2.DataSource = ds2.Tables["lanmu"].DefaultView;
                DropDownList2.DataValueField = "lanmu1id";
                DropDownList2.DataTextField = "name";
                DropDownList2.DataBind();
            }
            else{
                DropDownList2.Visible = false;
            }
        }
        catch{
            Response.Write("<script language='javascript'>alert('读取失败!') </script>");
        }
        mycon.Close();
    }
    protected void Button7_Click(object sender, EventArgs e){
        // Starts a new search as a GET, so the term lives in the query string that every other
        // handler reads back. UrlEncode keeps spaces and symbols intact.
        Response.Redirect("admin_wdsearch.aspx?wd=" + Server.UrlEncode(TextBox1.Text));
    }
//--------------------------------------AspNetPager1分页----------------------------------------------
    protected void AspNetPager1_PageChanged(object sender, EventArgs e){
        // dbBind reads CurrentPageIndex, so rebinding here shows the page the pager now points to.
        dbBind();
    }
    /// <summary>
    /// Builds an HTML notice: a prompt when wd is empty, nothing when a match exists, otherwise a
    /// no-results message.
    /// </summary>
    protected string meiyou(){
        String sq = Request.QueryString["wd"];
        String wu;
        if (sq == ""){
            wu = "<b>请输入要搜索词语</b>";
        }
        else {
            string conn = System.Web.Configuration.WebConfigurationManager.ConnectionStrings["Pubs"].ConnectionString;
            SqlConnection mycon = new SqlConnection(conn);
            string sql2 = "select * from wenzhang where bt like @wd";
            mycon.Open(); 
            SqlCommand cmd2 = new SqlCommand(sql2, mycon);
            cmd2.Parameters.AddWithValue("@wd", "%" + sq + "%");
            // ExecuteScalar gives the first column of the first matching row, and null becomes 0
            // when nothing matches. So result > 0 is taken as at least one hit.
            int result = Convert.ToInt32(cmd2.ExecuteScalar());
            mycon.Close();
            if (result > 0){
                wu = "";
            }
            else{
                // The term is HTML-encoded before it is embedded, so markup typed into the search
                // is shown as text.
                wu = "<b>没有“" + Server.HtmlEncode(sq) + "”的相关搜索</b>";
            }
        }
        return wu;
    }
}
