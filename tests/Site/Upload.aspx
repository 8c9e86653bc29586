<%@ Page Language="C#" %>
<script runat="server">
    protected void Page_PreRender(object sender, EventArgs e)
    {
        url.Text = up.fileUrl;
    }
</script>
<html><head runat="server"><title>Upload</title></head><body><form id="form1" runat="server" enctype="multipart/form-data">
<dr:WebFileUpload ID="up" runat="server" fileAllowedSize="1" fileAllowed=".png, .gif" />
<asp:Label ID="url" runat="server" />
</form></body></html>
