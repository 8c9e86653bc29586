/*
 * A Calendar that adds previous-year and next-year links beside the month navigation. Render adds
 * the links to PrevMonthText and NextMonthText. The links post back with their own arguments, and
 * RaisePostBackEvent routes these to handlers that move VisibleDate by one year. All other
 * arguments go to the base calendar.
 */
using System;
using System.Web.UI.WebControls;
using System.Web.UI;

namespace DalvaRix.Controls.Web
{
    /// <summary>
    /// 描述：扩展Calendar控件，加载年份的选择键
    /// </summary>
    public class ExtCalendar : Calendar
    {
        protected override void Render(HtmlTextWriter writer)
        {
            PrevMonthText = AppendPrevYear() + PrevMonthText;
            NextMonthText = NextMonthText + AppendNextYear();
            base.Render(writer);
        }
        private string AppendPrevYear()
        {
            // The postback argument "PrevYearClick" must match the string checked in
            // RaisePostBackEvent.
            return "<a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, "PrevYearClick") + "\" id=\"" + this.ClientID + "_btnPrevYear\"><<</a>&nbsp";
        }
        private string AppendNextYear()
        {
            return "&nbsp<a href=\"javascript:" + Page.ClientScript.GetPostBackEventReference(this, "NextYearClick") + "\" id=\"" + this.ClientID + "_btnNextYear\">>></a>";
        }
        protected override void RaisePostBackEvent(string eventArgument)
        {
            if (eventArgument == "PrevYearClick")
            {
                btnPrevYear_Click(this, new EventArgs());
            }
            else if (eventArgument == "NextYearClick")
            {
                btnNextYear_Click(this, new EventArgs());
            }
            else
            {
                base.RaisePostBackEvent(eventArgument);
            }
        }

        protected void btnPrevYear_Click(object sender, EventArgs e)
        {
            DateTime today = this.VisibleDate;
            // VisibleDate is DateTime.MinValue until it is set, so the year step starts from
            // TodaysDate instead.
            if (today == DateTime.MinValue)
                today = this.TodaysDate;

            // AddYears(-1) would throw for year 1, so a date in year 1 is left unchanged.
            if (today.Year > 1)
                this.VisibleDate = today.AddYears(-1);
        }

        protected void btnNextYear_Click(object sender, EventArgs e)
        {
            DateTime today = this.VisibleDate;
            if (today == DateTime.MinValue)
                today = this.TodaysDate;
            // For example, a visible date in March 2010 moves to March 2011.
            this.VisibleDate = today.AddYears(1);
        }
    }
}
