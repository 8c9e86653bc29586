<%@ Page Language="C#" %>
<html><head runat="server"><title>Titles</title></head><body><form id="form1" runat="server">
<dr:PageTitleTips ID="ptt" runat="server" />
<span id="titled" title="Page tip">hover me</span>
<p id="away">away</p>
</form></body></html>
