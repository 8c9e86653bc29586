<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            cbl.SelectedValues = "b,c";
            cbl2.SelectedTexts = "B";
            pc.SetTextBox("2021-03-04");
            result.Text = pc.Text;
        }
        else
        {
            result.Text = Server.HtmlEncode(wrap.Text + "|" + plain.Text + "|" + cbl.SelectedValues + "|" + cbl.SelectedTexts
                + "|" + pc.Text + "|" + pc.GetDateTime().ToString("yyyy-MM-dd"));
        }
    }
</script>
<html><head runat="server"><title>Inputs</title></head><body><form id="form1" runat="server">
<dr:WrapTextBox ID="wrap" runat="server" TextMode="MultiLine" IsWrap="true" />
<dr:WrapTextBox ID="plain" runat="server" TextMode="MultiLine" />
<dr:MyCheckBoxList ID="cbl" runat="server">
    <asp:ListItem Value="a">A</asp:ListItem><asp:ListItem Value="b">B</asp:ListItem><asp:ListItem Value="c">C</asp:ListItem>
</dr:MyCheckBoxList>
<dr:MyCheckBoxList ID="cbl2" runat="server">
    <asp:ListItem Value="a">A</asp:ListItem><asp:ListItem Value="b">B</asp:ListItem>
</dr:MyCheckBoxList>
<dr:PopCalendar ID="pc" runat="server" />
<asp:Button ID="submit" runat="server" Text="OK" />
<asp:Label ID="result" runat="server" EnableViewState="false" />
</form></body></html>
