/*
 * Combines a file picker, an upload button and a status label; clicking the button saves the
 * posted file under fileUploadPath when its extension is listed in fileAllowed and its size fits
 * fileAllowedSize. The upload settings are plain fields, so they come from markup or code on each
 * request. The results (fileName, fileType, fileSize, fileUrl) are kept in view state and stay
 * readable on later postbacks. A rejected upload clears those results.
 */
using System;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.HtmlControls;
using System.ComponentModel;
using System.IO;

namespace DalvaRix.Controls.Web
{
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:WebFileUpload  runat=server></{0}:WebFileUpload >"),
        Designer(typeof(WebControlsDesigner))
    ]
    public class WebFileUpload : WebControl, INamingContainer
    {
        /// <summary>
        /// Created in CreateChildControls; the click handler and RenderContents both depend on
        /// them.
        /// </summary>
        private FileUpload seaFileUpload1;
        private Button button1;
        private Label label1;

        public override ControlCollection Controls
        {
            get
            {
                EnsureChildControls();
                return base.Controls;
            }
        }

        /// <summary>
        /// Click is wired each time the children are created, which is how button1_Click receives
        /// the button's postback.
        /// </summary>
        protected override void CreateChildControls()
        {
            this.Controls.Clear();

            seaFileUpload1 = new FileUpload();
            seaFileUpload1.ID = "SeaFileUpload1";
            this.Controls.Add(seaFileUpload1);

            button1 = new Button();
            button1.ID = "Button1";
            button1.Text = "上传";
            button1.Click += new EventHandler(button1_Click);
            this.Controls.Add(button1);

            label1 = new Label();
            label1.ID = "Label1";
            this.Controls.Add(label1);
        }

        /// <summary>
        /// Draws the picker, the button and the label in that order, inside the control's outer
        /// tag.
        /// </summary>
        protected override void RenderContents(HtmlTextWriter output)
        {
            seaFileUpload1.RenderControl(output);
            button1.RenderControl(output);
            label1.RenderControl(output);
        }

        /// <summary>
        /// Sets isFlagAllow from the extension and the size, then either saves the file and reports
        /// success or clears the result properties and reports failure; with no file posted,
        /// isFlagAllow stays false and the failure path runs.
        /// </summary>
        protected void button1_Click(object sender, EventArgs e)
        {
            bool isFlagAllow = false;
            string path = HttpContext.Current.Server.MapPath(fileUploadPath);    //服务器保存路径  

            System.IO.DirectoryInfo thefolder = new System.IO.DirectoryInfo(path);
            // The target folder is created when missing, even if no file was posted.
            if (!thefolder.Exists)
            {
                thefolder.Create();
            }

            if (seaFileUpload1.HasFile)
            {
                // Lower-cased, so "Logo.GIF" gives ".gif"; the allowed entries are only trimmed,
                // so they must be written in lower case to match.
                string fileExtend = System.IO.Path.GetExtension(seaFileUpload1.FileName).ToLower();

                if (isGenerateName)
                {
                    // With generated names, only the extension is kept from the client's file
                    // name.
                    fileName = Common.StrFormat.GeneratePK() + fileExtend;
                }
                else
                {
                    // GetFileName drops any folder part that comes with the posted name.
                    fileName = System.IO.Path.GetFileName(seaFileUpload1.FileName);
                }

                // These are set before the checks run; the failure branch clears them again.
                fileType = fileExtend;
                fileSize = seaFileUpload1.PostedFile.ContentLength;

                //文件的相对路径
                fileUrl = fileUploadPath + fileName;

                // Entries are separated by ',' or '，', each possibly with spaces around it.
                string[] allowedExtension = fileAllowed.Split(',', '，');

                // Any match sets the flag; for example ".gif, .jpg" splits into ".gif" and "
                // .jpg", and Trim lets both match.
                for (int i = 0; i < allowedExtension.Length; i++)
                {
                    if (fileExtend == allowedExtension[i].Trim())
                    {
                        isFlagAllow = true;
                    }
                }

                // Integer division gives whole kilobytes, so with the default 2048 a file of
                // 2,098,175 bytes (2048 after truncation) passes, while one of 2,098,176 bytes
                // (2049) is refused.
                if (fileSize / 1024 > fileAllowedSize)
                {
                    isFlagAllow = false;
                }
            }

            if (isFlagAllow == true)
            {
                seaFileUpload1.SaveAs(path + fileName);
                label1.Text = "上传成功";
            }
            else
            {
                // Nothing was saved, so nothing describes a file.
                fileName = fileType = fileUrl = string.Empty;
                fileSize = 0;
                label1.Text = "上传失败，格式或大小不允许";
            }
        }

        /// <summary>
        /// Plain fields, not view state: unless they are set again on each request, they revert to
        /// these defaults.
        /// </summary>
        private string _fileUploadPath = "~/upload/";
        private string _fileAllowed = ".gif,.jpg,.png,.bmp,.doc,.ppt";
        /// <summary>
        /// Limit in kilobytes.
        /// </summary>
        private int _fileAllowedSize = 2048;
        private bool _isGenerateName = false;

        /// <summary>
        /// 设置文件上传路径，例如：~/upload/
        /// </summary>
        [
        Description("设置文件上传路径，例如：~/upload/"),
        Browsable(true),
        DefaultValue("~/upload/")
        ]
        public string fileUploadPath
        {
            get
            {
                return _fileUploadPath;
            }
            set
            {
                _fileUploadPath = value;
            }
        }

        /// <summary>
        /// 设置上传文件允许的格式，例如：.gif, .jpg, .png, .bmp，.doc，.ppt
        /// </summary>
        [
        Description("设置上传文件允许的格式，例如：.gif, .jpg, .png, .bmp，.doc，.ppt"),
        Browsable(true),
        DefaultValue(".gif,.jpg,.png,.bmp,.doc,.ppt")
        ]
        public string fileAllowed
        {
            get
            {
                return _fileAllowed;
            }
            set
            {
                _fileAllowed = value;
            }
        }

        /// <summary>
        /// 设置上传文件允许的大小，单位为KB
        /// </summary>
        [
        Description("设置上传文件允许的大小，单位为KB"),
        Browsable(true),
        DefaultValue(2048)
        ]
        public int fileAllowedSize
        {
            get
            {
                return _fileAllowedSize;
            }
            set
            {
                _fileAllowedSize = value;
            }
        }

        /// <summary>
        /// 设置是否文件名自动生成，默认为false
        /// </summary>
        [
        Description("是否自动生成文件名，默认为false"),
        Browsable(true),
        DefaultValue(false)
        ]
        public bool isGenerateName
        {
            get
            {
                return _isGenerateName;
            }
            set
            {
                _isGenerateName = value;
            }
        }

        /// <summary>
        /// 返回文件的相对路径，例如：~/upload/log.gif
        /// </summary>
        [
        Description("上传文件的相对路径，例如：~/upload/log.gif"),
        Browsable(false)
        ]
        public string fileUrl
        {
            get
            {
                // Unset reads as ""; fileType and fileName behave the same way.
                if (this.ViewState["fileUrl"] == null)
                {
                    return "";
                }
                else
                {
                    return this.ViewState["fileUrl"].ToString();
                }
            }
            set
            {
                this.ViewState["fileUrl"] = value;
            }
        }

        /// <summary>
        /// 上传文件的格式，例如：.gif
        /// </summary>
        [
        Description("上传文件的格式，例如：.gif"),
        Browsable(false)
        ]
        public string fileType
        {
            get
            {
                if (this.ViewState["fileType"] == null)
                {
                    return "";
                }
                else
                {
                    return this.ViewState["fileType"].ToString();
                }
            }
            set
            {
                this.ViewState["fileType"] = value;
            }
        }

        /// <summary>
        /// 上传文件的大小，单位为byte
        /// </summary>
        [
        Description("上传文件的大小，单位为byte"),
        Browsable(false)
        ]
        public int fileSize
        {
            get
            {
                if (this.ViewState["fileSize"] == null)
                {
                    return 0;
                }
                else
                {
                    return System.Convert.ToInt32(this.ViewState["fileSize"].ToString());
                }
            }
            set
            {
                // Stored as a string in view state and parsed back by the getter; unset reads as
                // 0.
                this.ViewState["fileSize"] = value.ToString();
            }
        }

        /// <summary>
        /// 返回上传文件的名称，例如:logo.gif
        /// </summary>
        [
        Description("上传文件的名称，例如:logo.gif"),
        Browsable(false)
        ]
        public string fileName
        {
            get
            {
                if (this.ViewState["fileName"] == null)
                {
                    return "";
                }
                else
                {
                    return this.ViewState["fileName"].ToString();
                }
            }
            set
            {
                this.ViewState["fileName"] = value;
            }
        }
    }
}
