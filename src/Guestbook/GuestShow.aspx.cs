/*
 * Shows one guestbook message with its replies, twenty per page, and lets a logged-in user reply.
 * Page_Load checks the GID query value, loads the message and keeps its GID and category in hidden
 * fields, which dBind and the reply handler read back. A reply is stored as a new message whose
 * ParentID is that GID.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using EvreTix.BLL;
using EvreTix.Common;
using EvreTix.Model;

public class BBS_GuestShow : System.Web.UI.Page
{
    protected Repeater Repeater1;
    protected HtmlGenericControl Pager1;
    protected HtmlTextArea TxtContents;
    protected TextBox FilePicPath;
    protected HiddenField HdnCateID;
    protected HiddenField HdnGID;
    protected Image Image1;
    protected TextBox TxtValidateCode;
    protected Button Button1;
    protected HtmlForm form1;

    B_User buser = new B_User();
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!Page.IsPostBack)
        {
            // A missing GID, or one that CLng turns into 0 or less, ends with an error message
            // before the message is looked up.
            int GID = string.IsNullOrEmpty(Request.QueryString["GID"]) ? 0 : DataConverter.CLng(Request.QueryString["GID"]);
            if (GID <= 0)
            {
                function.WriteErrMsg("留言ID不正确！");
                return;
            }
            HdnGID.Value = GID.ToString();
            M_GuestBook model = B_GuestBook.GetQuest(GID);
            if (model.IsNull)
            {
                function.WriteErrMsg("留言信息不存在！");
                return;
            }
            HdnCateID.Value = model.CateID.ToString();
            dBind();
           
        }
    }

    /// <summary>
    /// Page p comes from the query string, with 1 for a missing or non-positive value; GetTipsList
    /// fetches that page of 20 for the message, and GetTipsTotal gives the count that ShowPage
    /// turns into pager HTML.
    /// </summary>
    private void dBind()
    {
        int p = string.IsNullOrEmpty(Request.QueryString["p"]) ? 1 : DataConverter.CLng(Request.QueryString["p"]);
        if (p <= 0)
        {
            p = 1;
        }
        int PageSize = 20;
        int GID = DataConverter.CLng(HdnGID.Value);
        DataTable dt = B_GuestBook.GetTipsList(GID,PageSize, p);

        int TotalCount = B_GuestBook.GetTipsTotal(GID);
        Repeater1.DataSource = dt;
        Repeater1.DataBind();
        Pager1.InnerHtml = EvreTix.Common.function.ShowPage(TotalCount, PageSize, p, true, "项");
        if(dt!=null){dt.Dispose();}
    }


    /// <summary>
    /// Looks up the user by the converted ID and returns the user name.
    /// </summary>
    public string GetUserName(string UserID)
    {
        return buser.SeachByID(DataConverter.CLng(UserID)).UserName;
    }

    protected void Button1_Click(object sender, EventArgs e)
    {
        if (Page.IsValid)
        {
            string strValite = "";
            if (Session["ValidateCode"] != null)
                strValite = Session["ValidateCode"].ToString();
            // The code is removed before the comparison, so it serves one attempt; the comparison
            // ignores case.
            Session.Remove("ValidateCode");
            if (String.IsNullOrEmpty(strValite))
                function.WriteErrMsg("<li>验证码无效，请刷新验证码</li>", "/Guestbook/GuestShow.aspx?GID=" + HdnGID.Value);
            if (String.Compare(TxtValidateCode.Text.Trim(), strValite, true) != 0)
                function.WriteErrMsg("<li>验证码不正确</li>", "/Guestbook/GuestShow.aspx?GID=" + HdnGID.Value);
            M_GuestBook model = new M_GuestBook();
            // Replies always require a login, unlike new posts in Default.aspx.cs, where the
            // category or the site option decides.
            if (buser.CheckLogin())
            {
                model.UserID = DataConverter.CLng(buser.GetLogin().UserID);
            }
            else
            {
                function.WriteErrMsg("<li>登陆后才能发表留言！</li>", "/User/Login.aspx");
            }
            model.GID = 0;
            model.CateID = DataConverter.CLng(HdnCateID.Value);
            // ParentID ties the reply to the shown message; the title is left empty and the
            // category is copied from that message.
            model.ParentID = DataConverter.CLng(HdnGID.Value);
            model.Title = "";
            model.TContent = BaseClass.CheckInjection(TxtContents.Value);
            model.GDate = System.DateTime.Now;
            if (B_GuestBook.AddTips(model))
            {
                Response.Write("<script>alert('发表回复成功')</script>");
                // The redirect reloads the thread with a fresh GET.
                Response.Redirect("GuestShow.aspx?GID=" + HdnGID.Value);
            }
        }
    }
}
