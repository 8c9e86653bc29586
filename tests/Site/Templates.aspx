<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        // Set here: Mono's parser gives a Height attribute to WebControl.Height, which this one hides.
        et.Height = 100;
        if (!IsPostBack)
        {
            DataTable people = new DataTable();
            people.Columns.Add("Code");
            people.Columns.Add("Name");
            people.Rows.Add("1", "张三");
            people.Rows.Add("2", "李四");
            rep.DataSource = people;
            DataBind();
        }
    }
</script>
<html><head runat="server"><title>Templates</title></head><body><form id="form1" runat="server">
<dr:MyRepeater ID="rep" runat="server" />
<dr:TemplateTest ID="tt" runat="server"><ItemTemplate><b id="inner">template body</b></ItemTemplate></dr:TemplateTest>
<dr:EllipseTable ID="et" runat="server" Text="rounded text"><span id="nested">nested control</span></dr:EllipseTable>
</form></body></html>
