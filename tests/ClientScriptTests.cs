/*
 * Drives the calendar and tip scripts of Client.aspx and Titles.aspx in headless Chromium through
 * the SiteFixture browser. The tests click icons and day cells, move the pointer, and read what is
 * displayed, input values and posted results. Dates are built from DateTime.Today, so the expected
 * values follow the day the test runs. Each test begins with site.Open, so it starts from a fresh
 * page load.
 */
using System;
using OpenQA.Selenium;
using OpenQA.Selenium.Interactions;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>The calendar and tip scripts, driven in the browser.</summary>
    [Collection("Site")]
    public class ClientScriptTests
    {
        private readonly SiteFixture site;

        public ClientScriptTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Matches only cells whose class is exactly calendarDay and whose text is the day number,
        /// inside the given box, so the pop calendar and the icon calendar are told apart.
        /// </summary>
        private static void ClickDay(IWebDriver browser, string boxId, int day)
        {
            browser.FindElement(By.XPath("//*[@id='" + boxId + "']//td[@class='calendarDay' and text()='" + day + "']")).Click();
        }

        [Fact]
        public void PopCalendarPutsTheClickedDayInTheBoxAndPostsIt()
        {
            DateTime today = DateTime.Today;
            // Used after the next-month button. AddMonths keeps the day in range, so 31 January
            // gives the last day of February.
            DateTime next = today.AddMonths(1);
            IWebDriver browser = this.site.Open("Client.aspx");
            browser.FindElement(By.Id("pc_CImage1")).Click();
            IWebElement box = browser.FindElement(By.Id("popCalendarBox"));
            // The title shows the year and month, e.g. 2024-06.
            Assert.Equal(today.ToString("yyyy-MM"), box.FindElement(By.ClassName("calendarTitle")).Text);
            ClickDay(browser, "popCalendarBox", 15);
            Assert.False(box.Displayed);
            // The digits 15 in the format string are copied literally, so June 2024 gives
            // 2024-06-15.
            Assert.Equal(today.ToString("yyyy-MM-15"), browser.FindElement(By.Id("pc_CalendarText")).GetAttribute("value"));

            // It opens again on the box's month; the next month's days follow.
            browser.FindElement(By.Id("pc_CImage1")).Click();
            // When reopened, the box shows the month of the date already in the box, and the
            // button moves it one month on.
            box.FindElement(By.ClassName("calendarNext")).Click();
            Assert.Equal(next.ToString("yyyy-MM"), box.FindElement(By.ClassName("calendarTitle")).Text);
            ClickDay(browser, "popCalendarBox", 3);
            // The day also goes into the hidden field, which is the value the server reads.
            Assert.Equal(next.ToString("yyyy-MM-03"), browser.FindElement(By.Id("pc_hiddenField")).GetAttribute("value"));

            browser.FindElement(By.Id("submit")).Click();
            // Waits through the postback until the server has filled the result.
            this.site.Until(b => b.FindElement(By.Id("result")).Text != "");
            // Both values the page reports carry the last chosen day.
            Assert.Equal(next.ToString("yyyy-MM-03") + "|" + next.ToString("yyyy-MM-03"), browser.FindElement(By.Id("result")).Text);
        }

        [Fact]
        public void CalendarIconFillsTheBoundBox()
        {
            IWebDriver browser = this.site.Open("Client.aspx");
            browser.FindElement(By.CssSelector("#ci a")).Click();
            Assert.True(browser.FindElement(By.Id("idCalendarBox")).Displayed);
            ClickDay(browser, "idCalendarBox", 20);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-20"), browser.FindElement(By.Id("dateBox")).GetAttribute("value"));
            Assert.False(browser.FindElement(By.Id("idCalendarBox")).Displayed);
            // The cover element is hidden along with the calendar.
            Assert.False(browser.FindElement(By.Id("idCover")).Displayed);

            // ControlToBind naming a plain input, not a server control, fills that input.
            browser.FindElement(By.CssSelector("#plainIcon a")).Click();
            ClickDay(browser, "idCalendarBox", 21);
            Assert.Equal(DateTime.Today.ToString("yyyy-MM-21"), browser.FindElement(By.Id("plainDate")).GetAttribute("value"));
        }

        [Fact]
        public void ControlTipsShowsWhileTheBoxHasTheFocus()
        {
            IWebDriver browser = this.site.Open("Client.aspx");
            IWebElement tips = browser.FindElement(By.Id("Tips_ct"));
            Assert.False(tips.Displayed);
            browser.FindElement(By.Id("tipsBox")).Click();
            Assert.True(tips.Displayed);
            Assert.Equal("Type your name", tips.Text);
            // The tip must sit below the box, with one pixel of tolerance.
            Assert.True(tips.Location.Y >= browser.FindElement(By.Id("tipsBox")).Location.Y + browser.FindElement(By.Id("tipsBox")).Size.Height - 1);
            browser.FindElement(By.Id("away")).Click();
            Assert.False(tips.Displayed);
        }

        [Fact]
        public void ControlTitleTipsShowsTheTitleOnHover()
        {
            IWebDriver browser = this.site.Open("Client.aspx");
            IWebElement titled = browser.FindElement(By.Id("titleBox"));
            new Actions(browser).MoveToElement(titled).Perform();
            IWebElement tip = browser.FindElement(By.Id("ControlTitleTipsBox"));
            Assert.True(tip.Displayed);
            Assert.Equal("Title tip", tip.Text);
            // While the tip is shown, the element's title is emptied, and it comes back once the
            // pointer leaves.
            Assert.Equal("", titled.GetAttribute("title"));
            new Actions(browser).MoveToElement(browser.FindElement(By.Id("away"))).Perform();
            Assert.False(tip.Displayed);
            Assert.Equal("Title tip", titled.GetAttribute("title"));

            // An HTML server control is bound as well.
            new Actions(browser).MoveToElement(browser.FindElement(By.Id("htmlBox"))).Perform();
            Assert.True(tip.Displayed);
            // The same tip box serves each bound control, showing that control's own text.
            Assert.Equal("Html tip", tip.Text);
        }

        [Fact]
        public void PageTitleTipsShowsEveryTitleOnHover()
        {
            // On Titles.aspx every titled element is bound to one page-wide tip box.
            IWebDriver browser = this.site.Open("Titles.aspx");
            new Actions(browser).MoveToElement(browser.FindElement(By.Id("titled"))).Perform();
            IWebElement tip = browser.FindElement(By.Id("PageTitleTipsBox"));
            Assert.True(tip.Displayed);
            Assert.Equal("Page tip", tip.Text);
            new Actions(browser).MoveToElement(browser.FindElement(By.Id("away"))).Perform();
            Assert.False(tip.Displayed);
        }
    }
}
