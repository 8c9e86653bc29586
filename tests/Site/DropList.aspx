<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            DataTable kinds = new DataTable();
            kinds.Columns.Add("Id");
            kinds.Columns.Add("Up");
            kinds.Columns.Add("Title");
            kinds.Rows.Add("1", "0", "Fruit");
            kinds.Rows.Add("2", "0", "Tools");
            kinds.Rows.Add("3", "1", "Apple");
            kinds.Rows.Add("4", "2", "Saw");
            kinds.Rows.Add("31", "1", "Pear");
            dl.ListDataTable = kinds;
            dl2.ListDataTable = kinds;
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        result.Text = dl.Text + "|" + dl.SText;
    }

    protected void dl_TextChanged(object sender, EventArgs e)
    {
        changed.Text += "TextChanged";
    }
</script>
<html><head runat="server"><title>DropList</title></head><body><form id="form1" runat="server">
<dr:DropList ID="dl" runat="server" SelectItems="kind,item" ValueField="Id" TextField="Title" ParentField="Up"
    TopParentValue="0" PleaseSelect="--" UseCookie="false" OnTextChanged="dl_TextChanged" />
<dr:DropList ID="dl2" runat="server" SelectItems="kind" ValueField="Id" TextField="Title" ParentField="Up" TopParentValue="0" UseCookie="false" />
<asp:Label ID="result" runat="server" EnableViewState="false" />
<asp:Label ID="changed" runat="server" EnableViewState="false" />
</form></body></html>
