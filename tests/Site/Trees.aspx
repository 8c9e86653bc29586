<%@ Page Language="C#" %>
<%@ Import Namespace="System.Data" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        DataTable units = new DataTable();
        units.Columns.Add("Code");
        units.Columns.Add("Up");
        units.Columns.Add("Name");
        units.Rows.Add("10", "0", "Head office");
        units.Rows.Add("11", "10", "Research");
        units.Rows.Add("12", "10", "Sales");
        units.Rows.Add("13", "11", "Testing");
        units.Rows.Add("14", "10", "Buyers' desk");
        tree.BindDataTable = units;
        checkTree.BindDataTable = units;
        pop.BindDataTable = units;
        popCheck.BindDataTable = units;
    }
</script>
<html><head runat="server"><title>Trees</title></head><body><form id="form1" runat="server">
<h1>Trees</h1>
<dr:DataTree ID="tree" runat="server" NodePKField="Code" NodeValueField="Code" NodeTextFiled="Name" ParentFiled="Up" RootNodePK="0"
    DescriptionFiled="Code|Code" DescriptionTitle="Unit" NodeUrl="show.aspx?n={0}|Name" NodeTarget="main" />
<dr:DataTree ID="checkTree" runat="server" NodePKField="Code" NodeValueField="Code" NodeTextFiled="Name" ParentFiled="Up" RootNodePK="0"
    AllOpen="true" ShowCheckBox="true" RelationParent="true" CheckedNodeValue="12" />
<asp:TextBox ID="unitName" runat="server" /><asp:HiddenField ID="unitCode" runat="server" />
<dr:PopDataTree ID="pop" runat="server" TextBoxBind="unitName" HiddenFieldBind="unitCode" AllOpen="true"
    NodePKField="Code" NodeValueField="Code" NodeTextFiled="Name" ParentFiled="Up" RootNodePK="0" />
<asp:TextBox ID="unitNames" runat="server" /><asp:HiddenField ID="unitCodes" runat="server" />
<dr:PopDataTree ID="popCheck" runat="server" TextBoxBind="unitNames" HiddenFieldBind="unitCodes" AllOpen="true" ShowCheckBox="true"
    CheckedNodeValue="11|13" NodePKField="Code" NodeValueField="Code" NodeTextFiled="Name" ParentFiled="Up" RootNodePK="0" />
</form></body></html>
