<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_Load(object sender, EventArgs e)
    {
        if (IsPostBack)
        {
            result.Text = pc.Text + "|" + pc.GetDateTime().ToString("yyyy-MM-dd");
        }
    }
</script>
<html><head runat="server"><title>Client</title></head><body><form id="form1" runat="server">
<dr:PopCalendar ID="pc" runat="server" />
<br style="clear:both" />
<asp:TextBox ID="dateBox" runat="server" /><dr:CalendarIcon ID="ci" runat="server" ControlToBind="dateBox" />
<asp:TextBox ID="tipsBox" runat="server" /><dr:ControlTips ID="ct" runat="server" ControlToBind="tipsBox" Text="Type your name" />
<asp:TextBox ID="titleBox" runat="server" /><dr:ControlTitleTips ID="ctt" runat="server" ControlToBind="titleBox" TipsText="Title tip" />
<input id="htmlBox" runat="server" /><dr:ControlTitleTips ID="htt" runat="server" ControlToBind="htmlBox" TipsText="Html tip" />
<dr:ControlTitleTips ID="unbound" runat="server" />
<input id="plainDate" /><dr:CalendarIcon ID="plainIcon" runat="server" ControlToBind="plainDate" />
<p id="away">away</p>
<asp:Button ID="submit" runat="server" Text="OK" />
<asp:Label ID="result" runat="server" EnableViewState="false" />
</form></body></html>
