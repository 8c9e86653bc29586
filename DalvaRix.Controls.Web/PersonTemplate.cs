/*
 * An item template that adds a line break and a LinkButton with the command name "SelectPerson" to
 * each container. The button's text and CommandArgument are filled in during data binding from the
 * data item fields named in the constructor.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    class PersonTemplate : Control, ITemplate
    {
        private string _Code;
        private string _Name;

        /// <summary>
        /// The arguments are field names on the data item, for example "Code" and "Name", not
        /// values.
        /// </summary>
        public PersonTemplate(string Code, string Name)
        {
            _Code = Code;
            _Name = Name;
        }

        void ITemplate.InstantiateIn(Control container)
        {
            LinkButton lkbutton = new LinkButton();
            lkbutton.ID = "lkbutton";
            lkbutton.CommandName = "SelectPerson";
            lkbutton.CausesValidation = false;
            // Values are read only when the button is data-bound, after it has been placed in its
            // container.
            lkbutton.DataBinding += new EventHandler(LinkButtonBindData);
            container.Controls.Add(new LiteralControl("<br/>"));
            container.Controls.Add(lkbutton);
        }

        private void LinkButtonBindData(object sender, EventArgs e)
        {
            LinkButton lkbutton = sender as LinkButton;
            // The copy in MyRepeater's separate panel has no data item, so it stays unbound.
            if (!(lkbutton.NamingContainer is IDataItemContainer))
            {
                return;
            }
            // With the fields "Code" and "Name", this reads DataItem.Code for the argument and
            // DataItem.Name for the text.
            lkbutton.CommandArgument = DataBinder.Eval(lkbutton.NamingContainer, "DataItem." +_Code).ToString();
            lkbutton.Text = DataBinder.Eval(lkbutton.NamingContainer, "DataItem." + _Name).ToString();
        }
    }
}
