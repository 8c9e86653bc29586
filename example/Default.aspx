<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<%@ Import Namespace="DalvaRix.Common" %>
<script runat="server">
    /// <summary>
    /// Builds the small department table that the trees, the lists and the repeater show.
    /// </summary>
    private static DataTable Departments()
    {
        DataTable table = new DataTable();
        table.Columns.Add("Code");
        table.Columns.Add("ParentCode");
        table.Columns.Add("Name");
        table.Rows.Add("1", "0", "总部");
        table.Rows.Add("2", "1", "研发部");
        table.Rows.Add("3", "1", "市场部");
        table.Rows.Add("4", "2", "测试组");
        return table;
    }

    protected void Page_Load(object sender, EventArgs e)
    {
        this.DataTree1.BindDataTable = Departments();
        this.PopDataTree1.BindDataTable = Departments();
        if (!this.IsPostBack)
        {
            this.DropList1.ListDataTable = Departments();
            this.MyRepeater1.DataSource = Departments();
            this.PopCalendar1.SetTextBox(DateTime.Today.ToString("yyyy-MM-dd"));
        }
        this.Helpers.Text = "RequestHelper.GetQueryString(\"name\"): " + Server.HtmlEncode(RequestHelper.GetQueryString("name"))
            + "<br />StringHelper.SubString(\"弹出式日期选择控件\", 4): " + StringHelper.SubString("弹出式日期选择控件", 4);
    }
</script>
<html>
<head runat="server">
    <title>DalvaRix controls</title>
</head>
<body>
<form id="form1" runat="server">
    <dr:PageTitleTips ID="PageTitleTips1" runat="server" />
    <h3>DropList</h3>
    <dr:DropList ID="DropList1" runat="server" SelectItems="dept,group" ValueField="Code" TextField="Name"
        ParentField="ParentCode" TopParentValue="0" PleaseSelect="-请选择-" UseCookie="false" />
    <h3>AreaDropList</h3>
    <dr:AreaDropList ID="AreaDropList1" runat="server" />
    <h3>ProvinceAndCity</h3>
    <dr:ProvinceAndCity ID="City" runat="server" />
    <h3>DataTree</h3>
    <dr:DataTree ID="DataTree1" runat="server" NodePKField="Code" NodeValueField="Code" NodeTextFiled="Name"
        ParentFiled="ParentCode" RootNodePK="0" RootNodeName="部门" AllOpen="true" />
    <h3>PopDataTree</h3>
    <asp:TextBox ID="DeptName" runat="server" /><asp:HiddenField ID="DeptCode" runat="server" />
    <dr:PopDataTree ID="PopDataTree1" runat="server" TextBoxBind="DeptName" HiddenFieldBind="DeptCode"
        NodePKField="Code" NodeValueField="Code" NodeTextFiled="Name" ParentFiled="ParentCode" RootNodePK="0" />
    <h3>AreaTree</h3>
    <dr:AreaTree ID="AreaTree1" runat="server" />
    <h3>PopCalendar</h3>
    <dr:PopCalendar ID="PopCalendar1" runat="server" />
    <div style="clear:both"></div>
    <h3>CalendarIcon</h3>
    <asp:TextBox ID="DateBox" runat="server" /><dr:CalendarIcon ID="CalendarIcon1" runat="server" ControlToBind="DateBox" />
    <h3>ExtCalendar</h3>
    <dr:ExtCalendar ID="ExtCalendar1" runat="server" />
    <h3>ControlTips, ControlTitleTips</h3>
    <asp:TextBox ID="TipsBox" runat="server" />
    <dr:ControlTips ID="ControlTips1" runat="server" ControlToBind="TipsBox" Text="请输入姓名" />
    <asp:TextBox ID="TitleBox" runat="server" />
    <dr:ControlTitleTips ID="ControlTitleTips1" runat="server" ControlToBind="TitleBox" TipsText="鼠标悬停提示" />
    <h3>WrapTextBox, MyCheckBoxList</h3>
    <dr:WrapTextBox ID="WrapTextBox1" runat="server" TextMode="MultiLine" IsWrap="true" />
    <dr:MyCheckBoxList ID="MyCheckBoxList1" runat="server" RepeatDirection="Horizontal">
        <asp:ListItem Value="a">A</asp:ListItem>
        <asp:ListItem Value="b">B</asp:ListItem>
    </dr:MyCheckBoxList>
    <h3>MyRepeater</h3>
    <dr:MyRepeater ID="MyRepeater1" runat="server" />
    <h3>TemplateTest, EllipseTable</h3>
    <dr:TemplateTest ID="TemplateTest1" runat="server"><ItemTemplate><i>模板内容</i></ItemTemplate></dr:TemplateTest>
    <dr:EllipseTable ID="EllipseTable1" runat="server" Text="圆角表格" />
    <h3>WebFileUpload</h3>
    <dr:WebFileUpload ID="WebFileUpload1" runat="server" />
    <h3>DalvaRix.Common</h3>
    <asp:Label ID="Helpers" runat="server" />
    <p><asp:Button ID="Submit" runat="server" Text="提交" /></p>
</form>
</body>
</html>
