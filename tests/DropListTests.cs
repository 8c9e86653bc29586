/*
 * Tests DropList in two ways. In Chromium, choosing an option at one level of the three-level area
 * list refills the next level from the embedded data, and the posted choice comes back chosen.
 * Over HTTP, posting the DropList form reads back the values and texts, and the change event fires
 * only when they differ from the last post.
 */
using System.Linq;
using OpenQA.Selenium;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>DropList's client lists in the browser, and its posted values on the server.</summary>
    [Collection("Site")]
    public class DropListTests
    {
        private readonly SiteFixture site;

        public DropListTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// Option texts in document order, the placeholder included.
        /// </summary>
        private static string[] Options(IWebDriver browser, string listId)
        {
            return browser.FindElements(By.CssSelector("#" + listId + " option")).Select(o => o.Text).ToArray();
        }

        /// <summary>
        /// Clicking the option with that value selects it, as a user would.
        /// </summary>
        private static void Choose(IWebDriver browser, string listId, string value)
        {
            browser.FindElement(By.CssSelector("#" + listId + " option[value='" + value + "']")).Click();
        }

        [Fact]
        public void AreaListsFillFromTheChoiceBeforeAndPostCodesAndNames()
        {
            IWebDriver browser = this.site.Open("Area.aspx");
            Assert.Equal(new[] { "-请选择-", "北京市", "河北省", "浙江省", "广东省" }, Options(browser, "adl3_DP1_prov"));
            // Before a province is chosen, the city list holds only the placeholder.
            Assert.Equal(new[] { "-请选择-" }, Options(browser, "adl3_DP1_city"));

            Choose(browser, "adl3_DP1_prov", "440000");
            // The listed cities are those whose parent code is 440000.
            Assert.Equal(new[] { "-请选择-", "广州市", "深圳市", "珠海市" }, Options(browser, "adl3_DP1_city"));
            Choose(browser, "adl3_DP1_city", "440300");
            Assert.Equal(new[] { "-请选择-", "罗湖区", "福田区" }, Options(browser, "adl3_DP1_county"));
            Choose(browser, "adl3_DP1_county", "440304");
            Choose(browser, "adl3_DP1_prov", "330000");
            // Choosing another province clears the county list back to the placeholder as well.
            Assert.Equal(new[] { "-请选择-" }, Options(browser, "adl3_DP1_county"));
            Choose(browser, "adl3_DP1_city", "330100");
            Choose(browser, "adl3_DP1_county", "330106");

            browser.FindElement(By.Id("submit")).Click();
            this.site.Until(b => b.FindElement(By.Id("result")).Text != "");
            // The result holds the three codes and then the three names, in level order.
            Assert.Contains("|330000,330100,330106|浙江省,杭州市,西湖区|", browser.FindElement(By.Id("result")).Text);
            // The posted choice comes back chosen.
            Assert.Equal("330106", browser.FindElement(By.Id("adl3_DP1_county")).GetAttribute("value"));
        }

        [Fact]
        public void DropListInAFormReadsPostedValuesAndTexts()
        {
            string page = this.site.Get("DropList.aspx");
            // The arguments are the text, the parent value and the value.
            Assert.Contains("dl_dl.AddSelectItem('Apple','1','3');", page);

            string posted = this.site.Post("DropList.aspx", page, ("dl_kind", "1"), ("dl_item", "3"), ("dl$SText", "Fruit,Apple"));
            Assert.Equal("1,3|Fruit,Apple", SiteFixture.Text(posted, "result"));
            // The first post changes the text, so TextChanged is reported.
            Assert.Equal("TextChanged", SiteFixture.Text(posted, "changed"));
            Assert.Contains("dl_dl.AddSelectItem('Apple','1','3','true');", posted);

            string again = this.site.Post("DropList.aspx", posted, ("dl_kind", "1"), ("dl_item", "3"), ("dl$SText", "Fruit,Apple"));
            Assert.Equal("1,3|Fruit,Apple", SiteFixture.Text(again, "result"));
            // Posting the same values again reports no change.
            Assert.Equal("", SiteFixture.Text(again, "changed"));

            // Only the posted values are chosen again: "31" does not choose "3".
            string other = this.site.Post("DropList.aspx", again, ("dl_kind", "1"), ("dl_item", "31"), ("dl$SText", "Fruit,Pear"));
            // The fourth argument, 'true', marks the chosen item.
            Assert.Contains("dl_dl.AddSelectItem('Pear','1','31','true');", other);
            Assert.Contains("dl_dl.AddSelectItem('Apple','1','3');", other);
        }
    }
}
