/*
 * Lists guestbook messages ten per page, for one category or for all, and lets visitors search
 * them and post new ones. Page_Load builds the category links and picks single-category or
 * all-category mode from the CateID query value. It stores that choice in HdnCateID and in which
 * of UCate or TCateName is shown, and later postbacks read it back from there. Every listing path
 * fetches a DataTable and hands it to Bind, which takes the current page from the posted page
 * dropdown or the CurrentPage query value and writes the pager links. Posting checks a one-use
 * session validation code and, where required, a login.
 */
using System;
using System.Data;
using System.Collections;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Net;
using EvreTix.BLL;
using EvreTix.Model;
using EvreTix.Common;
using EvreTix.Components;

public class BBS_leaveword : System.Web.UI.Page
{
    protected Literal LitCate;
    protected Repeater Repeater1;
    protected TextBox txtID;
    protected TextBox txtName;
    protected Button Button1;
    protected GridView Gdv;
    protected Label Allnum;
    protected Label Toppage;
    protected Label Nextpage;
    protected Label Downpage;
    protected Label Endpage;
    protected Label Nowpage;
    protected Label PageSize;
    protected Label pagess;
    protected DropDownList DropDownList1;
    protected Literal LTitle;
    protected DropDownList DDLCate;
    protected HtmlGenericControl UCate;
    protected Label LblCateName;
    protected HtmlGenericControl TCateName;
    protected TextBox TxtTTitle;
    protected HtmlTextArea TxtTContent;
    protected TextBox FilePicPath;
    protected Image Image1;
    protected TextBox TxtValidateCode;
    protected HiddenField HdnCateID;
    protected Button EBtnSubmit2;
    protected HtmlForm form1;

    /// <summary>
    /// User logic shared by the page, used in EBtnSubmit_Click to check the login and read the
    /// current user's ID.
    /// </summary>
    B_User buser = new B_User();
    protected void Page_Load(object sender, System.EventArgs e)
    {

        if (!Page.IsPostBack)
        {
            // A missing CateID gives 0, meaning all categories, and any value that CLng turns into
            // 0 or less takes the same branch below.
            int QueryCateID = (string.IsNullOrEmpty(Request.QueryString["CateID"])) ? 0 : DataConverter.CLng(Request.QueryString["CateID"]);
            DataTable dt = B_GuestBook.GetAllCate();
            string sTitle = "";
            string colText = "";
            System.Collections.Generic.IList<string> list = new System.Collections.Generic.List<string>();

            foreach (DataRow dr in dt.Rows)
            {
                // sTitle is only set after this loop, so it is empty on every pass and each
                // category row becomes a link.
                if (string.IsNullOrEmpty(sTitle))
                {
                    colText = "<a href=\"Default.aspx?CateID=" + dr["CateID"].ToString() + "\">" + dr["CateName"].ToString() + "</a>";
                    list.Add(colText);
                }
            }
            Repeater1.DataSource = list;
            Repeater1.DataBind();

            // All-category mode: the poster picks a category from DDLCate, and the hidden
            // TCateName is what EBtnSubmit_Click later reads as this mode.
            if (QueryCateID <= 0)
            {
                sTitle += " <b>当前分类：</b>全部留言";
                HdnCateID.Value = "0";
                DDLCate.DataSource = dt;
                DDLCate.DataTextField = "Catename";
                DDLCate.DataValueField = "Cateid";
                DDLCate.DataBind();
                UCate.Style["display"] = "";
                TCateName.Style["display"] = "none";
            }
            else
            {
                M_GuestBookCate mCate = B_GuestBook.GetCate(QueryCateID);
                // An unknown category sets neither the title nor HdnCateID, and neither panel's
                // display is changed.
                if (!mCate.IsNull)
                {
                    sTitle += "<b>当前分类：</b>" + mCate.CateName;
                    HdnCateID.Value = QueryCateID.ToString();
                    UCate.Style["display"] = "none";
                    LblCateName.Text = mCate.CateName;
                    TCateName.Style["display"] = "";
                }
            }
            LitCate.Text = sTitle;
            DataTable dt2 = new DataTable();
            // The listing reads HdnCateID, as Egv_PageIndexChanging does on postback, so both pick
            // the same source: 0 lists every message, any other value lists that category.
            int CateID = DataConverter.CLng(HdnCateID.Value);

            if (CateID == 0)
            {
                dt2 = B_GuestBook.GetTipsAll();
            }
            else
            {
                dt2 = B_GuestBook.GetAllTips(CateID);
            }
            if (dt2 != null)
            {
                this.Bind(dt2);
            }
            if(dt!=null){dt.Dispose();}
            list.Clear();
            
        }
    }

    /// <summary>
    /// Fetches the same source Page_Load chose from HdnCateID and rebinds; Bind then picks the
    /// PagedDataSource page from the request.
    /// </summary>
    protected void Egv_PageIndexChanging(object sender, GridViewPageEventArgs e)
    {
        Gdv.PageIndex = e.NewPageIndex;
        DataTable dt = new DataTable();
        int CateID=DataConverter.CLng(HdnCateID.Value);
        if (CateID == 0)
        {
            dt = B_GuestBook.GetTipsAll();
        }
        else
        {
            dt = B_GuestBook.GetAllTips(CateID);
        }
        if (dt != null)
        {
            this.Bind(dt);
        }
        if(dt!=null){dt.Dispose();}
    }

    /// <summary>
    /// Converts the ID text with CLng and returns the name of that category from
    /// B_GuestBook.GetCate.
    /// </summary>
    public string GetCate(string CateID)
    {
        return B_GuestBook.GetCate(DataConverter.CLng(CateID)).CateName;
    }

    protected void EBtnSubmit_Click(object sender, EventArgs e)
    {
        if (Page.IsValid)
        {
            string strValite = "";
            // The code is removed from the session before it is compared, so each code serves one
            // attempt; an empty value means none was in the session.
            if (Session["ValidateCode"] != null)
                strValite = Session["ValidateCode"].ToString();
            Session.Remove("ValidateCode");
            if (String.IsNullOrEmpty(strValite))
                function.WriteErrMsg("<li>验证码无效，请刷新验证码</li>", "/Guestbook/Default.aspx?CateID=" + HdnCateID.Value);
            // The comparison ignores case and the spaces around the typed code.
            if (String.Compare(TxtValidateCode.Text.Trim(), strValite, true) != 0)
                function.WriteErrMsg("<li>验证码不正确</li>", "/Guestbook/Default.aspx?CateID=" + HdnCateID.Value);
            M_GuestBook model = new M_GuestBook();
            //检查当前分类是否允许匿名
            int NeedLog = 0;
            // A hidden TCateName marks all-category mode, where the site-wide OpenMessage option
            // decides whether a login is needed; otherwise the category's own NeedLog decides.
            // Only the value 1 demands a login.
            if (TCateName.Style["display"] == "none")
            {
                NeedLog = SiteConfig.SiteOption.OpenMessage;
            }
            else
            {
                NeedLog = B_GuestBook.GetCate(DataConverter.CLng(Request.QueryString["CateID"])).NeedLog;
            }
            if (NeedLog == 1)
            {
                if (buser.CheckLogin())
                {
                    model.UserID = DataConverter.CLng(buser.GetLogin().UserID);
                }
                else
                {
                    // Response.End stops the page here, so an anonymous post in such a category
                    // never reaches AddTips.
                    Response.Write("<script>alert('登陆后才能发表留言！');location.href='/User/Login.aspx';</script>");
                    Response.End();
                }
            }
            model.GID = 0;
            // In all-category mode the category chosen in DDLCate is stored; when HdnCateID holds
            // a category, that ID is stored.
            if (DataConverter.CLng(HdnCateID.Value) == 0)
            {
                if (TCateName.Style["display"] == "none")
                {
                    model.CateID = DataConverter.CLng(DDLCate.SelectedValue);
                }
                else
                {
                    model.CateID = DataConverter.CLng(Request.QueryString["CateID"]);
                }
            }
            else
            {
                model.CateID = DataConverter.CLng(HdnCateID.Value);
            }
            model.ParentID = 0;
            // Title and content pass through BaseClass.CheckInjection before they are stored.
            model.Title = BaseClass.CheckInjection(TxtTTitle.Text.Trim());
            model.TContent = BaseClass.CheckInjection(TxtTContent.Value);
            model.GDate = System.DateTime.Now;
            string strIP = "";
            // The client address string is resolved with Dns.GetHostAddresses and every result is
            // joined with no separator; a plain IP literal resolves to itself, giving a single
            // address.
            IPAddress[] hostIPs = Dns.GetHostAddresses(Request.UserHostAddress);
            for (int i = 0; i < hostIPs.Length; i++)
            {
                strIP = strIP + hostIPs[i].ToString();
            }
            model.IP = strIP;
            if (B_GuestBook.AddTips(model))
            {
                // Redirecting to the message's category reloads the list as a fresh GET.
                Response.Redirect("Default.aspx?CateID=" + model.CateID.ToString());
            }
        }
    }

    /// <summary>
    /// Builds a condition fragment in which each clause starts with " and " and the sort order
    /// comes last, so GetCateWhere receives text that continues an existing condition. The numeric
    /// fields go through CLng, and the title text is HTML-encoded with its single quotes doubled.
    /// Example: ID 12 in category 3 gives " and CateID=3 and Gid=12 order by Gid desc".
    /// </summary>
    protected void Button1_Click(object sender, EventArgs e)
    {
        string strWhere = "";
        if (DataConverter.CLng(Request.QueryString["CateID"]) > 0)
        {
            strWhere += " and CateID=" + DataConverter.CLng(Request.QueryString["CateID"]);
        }
        if (txtID.Text.Trim() != "")
        {
            strWhere += " and Gid=" + DataConverter.CLng(txtID.Text);
        }
        if (txtName.Text.Trim() != "")
        {
            strWhere += " and Title like '%" + BaseClass.Htmlcode(txtName.Text).Replace("'", "''") + "%'";
        }
        strWhere += " order by Gid desc";
        DataTable dt = B_GuestBook.GetCateWhere(strWhere);
        if (dt != null)
        {
            this.Bind(dt);
        }
        if(dt!=null){dt.Dispose();}
    }


    /// <summary>
    /// Shows one ten-row page of dd in Gdv and rewrites the pager controls; Nextpage carries the
    /// link to the previous page and Downpage the link to the next.
    /// </summary>
    private void Bind(DataTable dd)
    {

        int currpage;
        int prevPage;
        int UpPage;
        int RequestedPage = -1;
        PagedDataSource objPds = new PagedDataSource();
        objPds.DataSource = dd.DefaultView;
        objPds.PageSize = 10;
        
        // A posted DropDownList1 value is capped at the page count: 25 rows give (25+9)/10 = 3
        // pages, so a posted 5 becomes 3, and ten rows or fewer always give page 1. Without a
        // posted value, the CurrentPage query value is used, and a missing one converts to 0.
        if (Request.Form["DropDownList1"] != null)
        {
            if (dd.Rows.Count > objPds.PageSize)
            {
                RequestedPage = Math.Min(System.Convert.ToInt32(Request.Form["DropDownList1"]), (dd.Rows.Count + objPds.PageSize - 1) / objPds.PageSize);
            }
            else
            {
                RequestedPage = 1;
            }
        }
        else
        {
            RequestedPage = System.Convert.ToInt32(Request.QueryString["CurrentPage"]);
        }
        currpage = RequestedPage;
        // 0 or less becomes page 1, which is how the first-page link's Currentpage=0 lands on the
        // first page.
        if (currpage <= 0)
        {
            currpage = 1;
        }
        objPds.CurrentPageIndex = currpage - 1;
        objPds.AllowPaging = true;
        Gdv.DataSource = objPds;
        Gdv.DataKeyNames = new string[] { "GID" };
        Gdv.DataBind();

        prevPage = (currpage - 1);
        UpPage = (currpage + 1);
        // On the last page or beyond, the next link points at the last page and is disabled; on
        // page 1 the previous link points at 0 and is disabled.
        if (objPds.PageCount <= currpage)
        {
            UpPage =objPds.PageCount;
            this.Downpage.Enabled = false;
        }
        else
        {
            this.Downpage.Enabled = true;
        }
        if (prevPage <= 0)
        {
            prevPage = 0;
            this.Nextpage.Enabled = false;
        }
        else
        {
            this.Nextpage.Enabled = true;
        }
        // Every link keeps the query CateID so the next GET lists the same category.
        int CateID = (string.IsNullOrEmpty(Request.QueryString["CateID"])) ? 0 : DataConverter.CLng(Request.QueryString["CateID"]);
        Toppage.Text = "<a href=?Currentpage=0"+ "&CateID=" + CateID + ">首页</a>";
        Nextpage.Text = "<a href=?Currentpage=" + prevPage.ToString()+ "&CateID=" + CateID + ">上一页</a>";
        Downpage.Text = "<a href=?Currentpage=" + UpPage.ToString() + "&CateID=" + CateID + ">下一页</a>";
        Endpage.Text = "<a href=?Currentpage=" + objPds.PageCount.ToString() + "&CateID=" + CateID + ">尾页</a>";
        Nowpage.Text = currpage.ToString();
        PageSize.Text = objPds.PageCount.ToString();
        pagess.Text = objPds.PageSize.ToString();
        Allnum.Text = dd.DefaultView.Count.ToString();
        // Rebuilt with one item per page, values 1 to PageCount, with the current page selected.
        DropDownList1.Items.Clear();
        for (int i = 1; i <= objPds.PageCount; i++)
        {
            DropDownList1.Items.Add(new ListItem(i.ToString(), i.ToString()));
        }
        DropDownList1.SelectedValue = currpage.ToString();
    }

    /// <summary>
    /// Turns a dropdown change into a GET carrying Currentpage, so Bind reads the page from the
    /// query string.
    /// </summary>
    protected void DropDownList1_SelectedIndexChanged(object sender, EventArgs e)
    {
        int CateID = (string.IsNullOrEmpty(Request.QueryString["CateID"])) ? 0 : DataConverter.CLng(Request.QueryString["CateID"]);
        Response.Redirect("Default.aspx?Currentpage=" + DropDownList1.SelectedValue + "&CateID=" + CateID);
    }

    
}
