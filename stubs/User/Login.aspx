<%@ Page Language="C#" %>
<%-- Stand-in for the site's sign-in page: finds or adds the user by name and signs them in for B_User, with no password. --%>
<script runat="server">
    protected void BtnLogin_Click(object sender, EventArgs e)
    {
        if (TxtUserName.Text.Trim() != "")
        {
            new EvreTix.BLL.B_User().Login(EvreTix.Common.BaseClass.Htmlcode(TxtUserName.Text.Trim()));
            Response.Redirect("/Guestbook/Default.aspx");
        }
    }
</script>
<html>
<head><meta charset="utf-8" /><title>用户登录</title></head>
<body>
    <form id="form1" runat="server">
        用户名：<asp:TextBox ID="TxtUserName" runat="server" />
        <asp:Button ID="BtnLogin" runat="server" Text="登录" OnClick="BtnLogin_Click" />
    </form>
</body>
</html>
