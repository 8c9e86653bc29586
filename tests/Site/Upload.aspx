<%@ Page Language="C#" %>
<html><head runat="server"><title>Upload</title></head><body><form id="form1" runat="server" enctype="multipart/form-data">
<dr:WebFileUpload ID="up" runat="server" fileAllowedSize="1" />
</form></body></html>
