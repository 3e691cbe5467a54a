<%@ Page Language="C#" Inherits="BBS_leaveword" ValidateRequest="false" %>
<html>
<head><meta charset="utf-8" /><title>留言本</title></head>
<body>
<form id="form1" runat="server">
    <div>
        <asp:Repeater ID="Repeater1" runat="server"><ItemTemplate><%# Container.DataItem %> </ItemTemplate></asp:Repeater>
        <a href="Default.aspx">全部留言</a>
    </div>
    <div><asp:Literal ID="LitCate" runat="server" /></div>
    <div>
        ID：<asp:TextBox ID="txtID" runat="server" Columns="6" />
        标题：<asp:TextBox ID="txtName" runat="server" />
        <asp:Button ID="Button1" runat="server" Text="搜索" OnClick="Button1_Click" />
    </div>
    <asp:GridView ID="Gdv" runat="server" AutoGenerateColumns="false" OnPageIndexChanging="Egv_PageIndexChanging">
        <Columns>
            <asp:BoundField DataField="GID" HeaderText="ID" />
            <asp:TemplateField HeaderText="标题">
                <ItemTemplate><a href="GuestShow.aspx?GID=<%# Eval("GID") %>"><%# Eval("Title") %></a></ItemTemplate>
            </asp:TemplateField>
            <asp:TemplateField HeaderText="分类">
                <ItemTemplate><%# GetCate(Eval("CateID").ToString()) %></ItemTemplate>
            </asp:TemplateField>
            <asp:BoundField DataField="GDate" HeaderText="时间" />
        </Columns>
    </asp:GridView>
    <div>
        共 <asp:Label ID="Allnum" runat="server" /> 条留言
        <asp:Label ID="Toppage" runat="server" /> <asp:Label ID="Nextpage" runat="server" />
        <asp:Label ID="Downpage" runat="server" /> <asp:Label ID="Endpage" runat="server" />
        页次：<asp:Label ID="Nowpage" runat="server" />/<asp:Label ID="PageSize" runat="server" />页
        <asp:Label ID="pagess" runat="server" />条/页
        转到第<asp:DropDownList ID="DropDownList1" runat="server" AutoPostBack="true" OnSelectedIndexChanged="DropDownList1_SelectedIndexChanged" />页
    </div>
    <h3>发表留言</h3>
    <div>
        分类：<span id="UCate" runat="server"><asp:DropDownList ID="DDLCate" runat="server" /></span>
        <span id="TCateName" runat="server"><asp:Label ID="LblCateName" runat="server" /></span>
    </div>
    <div>标题：<asp:TextBox ID="TxtTTitle" runat="server" /></div>
    <div>内容：<textarea id="TxtTContent" runat="server" rows="6" cols="50"></textarea></div>
    <div>
        验证码：<asp:TextBox ID="TxtValidateCode" runat="server" Columns="6" />
        <asp:Image ID="Image1" runat="server" ImageUrl="/Common/ValidateCode.ashx" />
    </div>
    <asp:HiddenField ID="HdnCateID" runat="server" />
    <asp:Button ID="EBtnSubmit2" runat="server" Text="发表留言" OnClick="EBtnSubmit_Click" />
</form>
</body>
</html>
