<%@ Page Language="C#" %>
<html><head runat="server"><title>Levels</title></head><body><form id="form1" runat="server">
<%-- The IDs of Area.aspx's controls, with other levels. --%>
<dr:AreaDropList ID="adl" runat="server" />
<dr:AreaTree ID="at" runat="server" ShowLevel="2" />
</form></body></html>
