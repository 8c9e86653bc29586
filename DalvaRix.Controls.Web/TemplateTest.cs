/*
 * Shows the markup a page author puts inside an ItemTemplate element as this control's children.
 * The page parser fills ItemTemplate, and CreateChildControls copies that markup into the control
 * when ASP.NET builds its child controls.
 */
using System.ComponentModel;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.HtmlControls;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;

namespace DalvaRix.Controls.Web
{
    [
        DefaultProperty("Text"),
        ToolboxData("<{0}:TemplateTest runat=server></{0}:TemplateTest>")
    ]
    public class TemplateTest : WebControl, INamingContainer
    {
        private ITemplate _itemTemplate = null;
        [
            Browsable(false),
            PersistenceMode(PersistenceMode.InnerProperty),
            TemplateContainer(typeof(TemplateTest))
        ]
        public ITemplate ItemTemplate
        {
            get { return _itemTemplate; }
            set { _itemTemplate = value; }
        }
        protected override void CreateChildControls()
        {
            // Without a template, the control has no children and renders only its outer tag.
            if (_itemTemplate != null)
            {
                _itemTemplate.InstantiateIn(this);
            }
        }
    }
}
