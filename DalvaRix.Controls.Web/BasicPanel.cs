/*
 * A Panel that is a naming container, giving its children their own ID scope.
 */
using System.Web.UI.WebControls;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    class BasicPanel :Panel,INamingContainer 
    {
    }
}
