<%@ Page Language="C#" ValidateRequest="false" %>
<%@ Import Namespace="DalvaRix.Common" %>
<script runat="server">
    // Writes the result of the helper named by the query's fn, called on s (query or form) and n.
    protected void Page_Load(object sender, EventArgs e)
    {
        string s = Request.Params["s"];
        int n = Convert.ToInt32(Request.QueryString["n"]);
        StringHelper helper = new StringHelper();
        string result;
        switch (Request.QueryString["fn"])
        {
            case "GetQueryString": result = RequestHelper.GetQueryString("s"); break;
            case "GetQueryStringNoFilter": result = RequestHelper.GetQueryStringNoFilter("s"); break;
            case "GetQueryInt": result = RequestHelper.GetQueryInt("s").ToString(); break;
            case "GetFormString": result = RequestHelper.GetFormString("s"); break;
            case "GetFormStringNoFilter": result = RequestHelper.GetFormStringNoFilter("s"); break;
            case "GetIp": result = new RequestHelper().GetIp(); break;
            case "WrapText": result = helper.WrapText(s, n); break;
            case "FilterScript": result = helper.FilterScript(s); break;
            case "SQLInjectCheck": result = StringHelper.SQLInjectCheck(s).ToString(); break;
            case "StripHTML": result = helper.StripHTML(s); break;
            case "SubString": result = StringHelper.SubString(s, n); break;
            case "Left": result = StringHelper.Left(s, n); break;
            default: result = StringHelper.Right(s, n); break;
        }
        Response.ContentType = "text/plain";
        Response.Write(result);
    }
</script>
