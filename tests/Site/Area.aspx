<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_PreRender(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            result.Text = adl.Text + "|" + adl.SText + "|" + adl3.Text + "|" + adl3.SText + "|" + pc.Text + "|"
                + ((DalvaRix.Controls.Web.ProvinceAndCity)box.FindControl("pc")).Text + "|" + at.Text + "|" + at.Value;
        }
    }

    protected void pc_TextChanged(object sender, EventArgs e)
    {
        changed.Text = "TextChanged";
    }
</script>
<html><head runat="server"><title>Area</title></head><body><form id="form1" runat="server">
<dr:AreaDropList ID="adl" runat="server" ShowLevel="2" />
<dr:AreaDropList ID="adl3" runat="server" UseCookie="false" />
<dr:ProvinceAndCity ID="pc" runat="server" OnTextChanged="pc_TextChanged" />
<dr:TemplateTest ID="box" runat="server"><ItemTemplate><dr:ProvinceAndCity ID="pc" runat="server" /></ItemTemplate></dr:TemplateTest>
<dr:AreaTree ID="at" runat="server" />
<asp:Button ID="submit" runat="server" Text="OK" />
<asp:Label ID="result" runat="server" EnableViewState="false" />
<asp:Label ID="changed" runat="server" EnableViewState="false" />
</form></body></html>
