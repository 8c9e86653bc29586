<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (!IsPostBack)
        {
            cal.VisibleDate = new DateTime(2020, 5, 1);
        }
    }

    protected void Page_PreRender(object sender, EventArgs e)
    {
        result.Text = cal.VisibleDate.ToString("yyyy-MM") + "|" + cal.SelectedDate.ToString("yyyy-MM-dd");
    }
</script>
<html><head runat="server"><title>ExtCalendar</title></head><body><form id="form1" runat="server">
<dr:ExtCalendar ID="cal" runat="server" />
<asp:Label ID="result" runat="server" />
</form></body></html>
