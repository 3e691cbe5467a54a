<%@ Page Language="C#" Inherits="BBS_GuestShow" ValidateRequest="false" %>
<html>
<head><meta charset="utf-8" /><title>查看留言</title></head>
<body>
<form id="form1" runat="server">
    <div><a href="Default.aspx">返回留言列表</a></div>
    <asp:Repeater ID="Repeater1" runat="server">
        <ItemTemplate>
            <div>
                <h4><%# Eval("Title") %></h4>
                <p><%# Eval("TContent") %></p>
                <div>作者：<%# GetUserName(Eval("UserID").ToString()) %> 时间：<%# Eval("GDate") %></div>
            </div>
            <hr />
        </ItemTemplate>
    </asp:Repeater>
    <div id="Pager1" runat="server"></div>
    <h3>发表回复</h3>
    <div><textarea id="TxtContents" runat="server" rows="6" cols="50"></textarea></div>
    <div>
        验证码：<asp:TextBox ID="TxtValidateCode" runat="server" Columns="6" />
        <asp:Image ID="Image1" runat="server" ImageUrl="/Common/ValidateCode.ashx" />
    </div>
    <asp:HiddenField ID="HdnCateID" runat="server" />
    <asp:HiddenField ID="HdnGID" runat="server" />
    <asp:Button ID="Button1" runat="server" Text="发表回复" OnClick="Button1_Click" />
</form>
</body>
</html>
