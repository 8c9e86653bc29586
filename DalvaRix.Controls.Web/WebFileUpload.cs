/*
 * Renders a file picker, an upload button and a status label, and on the button's postback saves
 * the chosen file under a configurable virtual folder. The upload settings live in plain fields,
 * so they come from markup or code on each request. The result of the last upload (name,
 * extension, size in bytes, virtual URL) is kept in ViewState and survives postbacks. The click
 * handler maps the folder to a physical path and fills the result properties. It accepts the file
 * only if its extension is listed and its size fits, and then either saves it or clears the
 * result.
 */
using System;
using System.IO;
using System.ComponentModel;
using System.Web.UI;
using System.Web.UI.WebControls;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// ASP.NET Server control WebFileUpload.
    /// </summary>
    [DefaultProperty("Text")]
    [Designer(typeof(WebControlsDesigner ))]
    [ToolboxData("<{0}:WebFileUpload  runat=server></{0}:WebFileUpload >")]
    public class WebFileUpload : WebControl , INamingContainer 
    {

        /// <summary>
        /// Virtual path passed to MapPath; fileUrl is built by appending the file name to it, so
        /// "~/upload/" and "logo.gif" give "~/upload/logo.gif".
        /// </summary>
        private string _fileUploadPath = "~/upload/";

        /// <summary>
        /// 设置文件上传路径，默认为~/upload/
        /// </summary>
        [Browsable(true)]
        [DefaultValue("~/upload/")]
        [Description("设置文件上传路径，例如：~/upload/")]
        public string fileUploadPath 
        {
            get { return _fileUploadPath; }
            set { _fileUploadPath = value; }
        }

        /// <summary>
        /// Entries need the leading dot, because they are compared with Path.GetExtension, which
        /// returns ".gif" rather than "gif".
        /// </summary>
        private string _fileAllowed = ".gif,.jpg,.png,.bmp,.doc,.ppt";
        /// <summary>
        /// 设置文件上传允许的格式，默认为.gif,.jpg,.png,.bmp,.doc,.ppt
        /// </summary>
        [Browsable(true)]
        [Description("设置上传文件允许的格式，例如：.gif, .jpg, .png, .bmp，.doc，.ppt")]
        [DefaultValue(".gif,.jpg,.png,.bmp,.doc,.ppt")]
        public string fileAllowed
        {
            get { return _fileAllowed; }
            set { _fileAllowed = value; }
        }

        /// <summary>
        /// Limit in kilobytes, compared with the byte size divided by 1024; zero rejects every file
        /// of 1024 bytes or more, and a negative value rejects every file.
        /// </summary>
        private int _fileAllowedSize = 2048;
        /// <summary>
        /// 设置上传文件允许的大小，单位为KB，默认为2048
        /// </summary>
        [Browsable(true)]
        [DefaultValue(2048)]
        [Description("设置上传文件允许的大小，单位为KB")]
        public int fileAllowedSize
        {
            get { return _fileAllowedSize; }
            set { _fileAllowedSize = value; }
        }

        private bool _isGenerateName;
        /// <summary>
        /// 是否自动生成文件名，默认为否
        /// </summary>
        [Browsable(true)]
        [Description("是否自动生成文件名，默认为false")]
        [DefaultValue(false)]
        public bool isGenerateName
        {
            get { return _isGenerateName; }
            set { _isGenerateName = value; }
        }

        /// <summary>
        /// 上传文件的相对路径
        /// </summary>
        [Browsable(false)]
        [Description("上传文件的相对路径，例如：~/upload/log.gif")]
        public string fileUrl
        {
            get {
                // Unset reads as an empty string, the same value the failure branch stores.
                if (this.ViewState["fileUrl"] != null)
                {
                    return this.ViewState["fileUrl"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set { this.ViewState["fileUrl"] = value; }
        }

        /// <summary>
        /// 上传文件的格式
        /// </summary>
        [Browsable(false)]
        [Description("上传文件的格式，例如：.gif")]
        public string fileType
        {
            get
            {
                if (this.ViewState["fileType"] != null)
                {
                    return this.ViewState["fileType"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set { this.ViewState["fileType"] = value; }
        }

        /// <summary>
        /// 上传文件的大小
        /// </summary>
        [Browsable(false)]
        [Description("上传文件的大小，单位为byte")]
        public int fileSize
        {
            get {
                if (this.ViewState["fileSize"] != null)
                {
                    return Convert.ToInt32(this.ViewState["fileSize"].ToString());
                }
                else
                {
                    return 0;
                }
             } 
            // Stored as a string and parsed back with Convert.ToInt32 in the getter.
            set { this.ViewState["fileSize"] = value.ToString(); }
        }

        /// <summary>
        /// 上传文件的名称
        /// </summary>
        [Browsable(false)]
        [Description("上传文件的名称，例如:logo.gif")]
        public string fileName
        {
            get 
            {
                if (this.ViewState["fileName"] != null)
                {
                    return this.ViewState["fileName"].ToString();
                }
                else
                {
                    return "";
                }
            }
            set { this.ViewState["fileName"] = value; }
        }

        private FileUpload seaFileUpload1;
        private Button button1;
        private Label label1;


        /// <summary>
        /// Controls collection.
        /// </summary>
        public override ControlCollection Controls
        {
            get
            {
                // Building the children on first access means seaFileUpload1, button1 and label1
                // exist before the click handler or RenderContents uses them.
                EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// Create ChildControls.
        /// </summary>
        protected override void CreateChildControls()
        {
            Controls.Clear();

            seaFileUpload1 = new System.Web.UI.WebControls.FileUpload();
            // A fixed ID keeps the input's posted name the same on each request, which is how
            // HasFile finds the uploaded file after postback.
            seaFileUpload1.ID = "SeaFileUpload1";
            
            Controls.Add(seaFileUpload1);

            button1 = new Button();
            button1.ID = "Button1";
            button1.Text = "上传";
            // The handler is attached each time the children are built, which lets the button's
            // postback event reach button1_Click.
            button1.Click += new EventHandler(button1_Click);
            Controls.Add(button1);

            label1 = new Label();
            label1.ID = "Label1";
            Controls.Add(label1);
        }

        /// <summary>
        /// Render this control to the output parameter specified.
        /// </summary>
        /// <param name="output"> The HTML writer to write out to </param>
        protected override void RenderContents(HtmlTextWriter output)
        { 
            // Renders only the three children, in picker, button, label order, inside the outer
            // tag that WebControl writes.
            seaFileUpload1.RenderControl(output);
            button1.RenderControl(output);
            label1.RenderControl(output);

        }

        protected void button1_Click(object sender, EventArgs e)
        {
            // Stays false when no file was posted, so an empty submit ends in the failure branch
            // and clears the previous result.
            bool isFlagAllow = false;
            // The folder is created even when no file was posted.
            string ServiceUploadPath = System.Web.HttpContext.Current.Server.MapPath(fileUploadPath);

            // Creating a missing folder also creates any missing parent folders.
            DirectoryInfo direUpload = new DirectoryInfo(ServiceUploadPath);
            if (!direUpload.Exists)
            {
                direUpload.Create();
            }

            if (seaFileUpload1.HasFile)
            {
                //得到文件类型：例如 .gif
                string fileType = Path.GetExtension(seaFileUpload1.FileName).ToLower(); 

                // A generated name is 32 hex characters plus the lower-cased extension, for
                // example "3f2a...9c.gif".
                if (isGenerateName)
                {
                    //生成文件名
                    this.fileName = System.Guid.NewGuid().ToString().Replace("-", "") + fileType; 
                }
                else
                {
                    // GetFileName drops any directory part the browser sent, keeping only the name
                    // and extension.
                    this.fileName = Path.GetFileName(seaFileUpload1.FileName);
                }

                //将文件后缀名存入
                this.fileType = fileType;
                //文件大小
                this.fileSize = seaFileUpload1.PostedFile.ContentLength; 
                //返回文件url
                this.fileUrl = fileUploadPath + this.fileName;

                //检查文件格式是否接受
                // Entries are separated by ',' or '，', each possibly with spaces around it.
                string[] aFileAllowed = fileAllowed.Split(',', '，');
                for (int i = 0; i < aFileAllowed.Length; i++)
                {
                    // Entries are compared exactly after trimming, and fileType is lower-case, so
                    // an entry such as ".GIF" never matches; an empty entry, as from a trailing
                    // comma, matches a file with no extension.
                    if (fileType == aFileAllowed[i].Trim())
                    {
                        isFlagAllow = true;
                    }
                }


                // Integer division in KB: with a 2048 limit, 2,098,175 bytes gives 2048 and
                // passes, while 2,098,176 bytes gives 2049 and is rejected.
                if ((this.fileSize / 1024) > fileAllowedSize)
                {
                    //若文件超大，则不允许上传
                    isFlagAllow = false; 
                }


            }

            // True only when a file was posted, its extension is listed and its size fits the
            // limit.
            if (isFlagAllow)
            {
                // The physical path is joined by plain concatenation, so fileUploadPath should end
                // with a '/'.
                seaFileUpload1.SaveAs(ServiceUploadPath + this.fileName);
                label1.Text = "上传成功";
            }
            else
            {
                // Nothing was saved, so nothing describes a file.
                this.fileName = this.fileType = this.fileUrl = string.Empty;
                this.fileSize = 0;
                label1.Text = "上传失败，格式或大小不允许";
            }
        }
        
    }
}
