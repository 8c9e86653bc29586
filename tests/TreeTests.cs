/*
 * Drives the tree controls on two pages through a real browser and checks what each one shows,
 * which boxes it checks and what it writes into bound fields or posts back. Every test opens a
 * fresh page through the shared SiteFixture. The three helpers find a tree's link, expander image
 * or checkbox inside the element whose id names that tree. Panels open and close through
 * site.Until, which re-runs its condition until it holds, so a check never reads a panel
 * mid-change.
 */
using OpenQA.Selenium;
using OpenQA.Selenium.Interactions;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>DataTree, PopDataTree and AreaTree, driven in the browser.</summary>
    [Collection("Site")]
    public class TreeTests
    {
        /// <summary>
        /// Injected by xUnit and shared with the other classes in the "Site" collection.
        /// </summary>
        private readonly SiteFixture site;

        public TreeTests(SiteFixture site)
        {
            this.site = site;
        }

        /// <summary>
        /// The name is placed inside a single-quoted XPath literal and matched against the link's
        /// whole text, so it must not contain a single quote.
        /// </summary>
        private static IWebElement Node(IWebDriver browser, string treeId, string name)
        {
            return browser.FindElement(By.XPath("//*[@id='" + treeId + "']//a[text()='" + name + "']"));
        }

        /// <summary>
        /// The expander is the image with an onclick handler that sits before the node's link among
        /// its siblings.
        /// </summary>
        private static IWebElement Plus(IWebDriver browser, string treeId, string name)
        {
            return browser.FindElement(By.XPath("//*[@id='" + treeId + "']//a[text()='" + name + "']/preceding-sibling::img[@onclick]"));
        }

        /// <summary>
        /// Checkboxes are found by their value attribute, which carries the node's code, e.g. "12".
        /// </summary>
        private static IWebElement Box(IWebDriver browser, string treeId, string value)
        {
            return browser.FindElement(By.CssSelector("#" + treeId + " input[value='" + value + "']"));
        }

        [Fact]
        public void DataTreeShowsNodesAndOpensClosedOnes()
        {
            IWebDriver browser = this.site.Open("Trees.aspx");
            Assert.True(Node(browser, "dtree_tree", "Head office").Displayed);
            Assert.False(Node(browser, "dtree_tree", "Research").Displayed);
            // NodeUrl takes the row's values URL-encoded; the link opens in NodeTarget.
            Assert.Equal("show.aspx?n=Head+office", Node(browser, "dtree_tree", "Head office").GetDomAttribute("href"));
            Assert.Equal("main", Node(browser, "dtree_tree", "Head office").GetDomAttribute("target"));
            // One click opens only one level: Research and Sales appear, but Testing, a level
            // further down, stays hidden. The second click closes it again.
            Plus(browser, "dtree_tree", "Head office").Click();
            Assert.True(Node(browser, "dtree_tree", "Research").Displayed);
            Assert.True(Node(browser, "dtree_tree", "Sales").Displayed);
            Assert.False(Node(browser, "dtree_tree", "Testing").Displayed);
            Plus(browser, "dtree_tree", "Head office").Click();
            Assert.False(Node(browser, "dtree_tree", "Research").Displayed);

            // With a description field, hovering a node shows its description.
            new Actions(browser).MoveToElement(Node(browser, "dtree_tree", "Head office")).Perform();
            // The tip shows two lines joined by a newline.
            Assert.Equal("Unit\nCode:10", browser.FindElement(By.Id("MouseTipsBox")).Text);
            // Moving the pointer onto the heading, away from the node, hides the box.
            new Actions(browser).MoveToElement(browser.FindElement(By.TagName("h1"))).Perform();
            Assert.False(browser.FindElement(By.Id("MouseTipsBox")).Displayed);
        }

        [Fact]
        public void CheckBoxTreeChecksGivenNodesChildrenAndParents()
        {
            IWebDriver browser = this.site.Open("Trees.aspx");
            Assert.True(Box(browser, "dtree_checkTree", "12").Selected);
            Assert.False(Box(browser, "dtree_checkTree", "11").Selected);

            // Checking 13 also checks its parent 11 and that node's parent 10.
            Box(browser, "dtree_checkTree", "13").Click();
            Assert.True(Box(browser, "dtree_checkTree", "11").Selected);
            Assert.True(Box(browser, "dtree_checkTree", "10").Selected);

            // Unchecking 11 clears its child 13 but leaves 10 checked.
            Box(browser, "dtree_checkTree", "11").Click();
            Assert.False(Box(browser, "dtree_checkTree", "13").Selected);
            Assert.True(Box(browser, "dtree_checkTree", "10").Selected);
        }

        [Fact]
        public void PopDataTreeFillsTheBoundFields()
        {
            IWebDriver browser = this.site.Open("Trees.aspx");
            IWebElement panel = browser.FindElement(By.Id("divTreeview_pop"));
            Assert.False(panel.Displayed);
            browser.FindElement(By.Id("SearchImage_pop")).Click();
            this.site.Until(b => panel.Displayed);
            Node(browser, "dtree_pop", "Research").Click();
            this.site.Until(b => !panel.Displayed);
            // Clicking a node closes the panel and writes its name and code into the two bound
            // fields.
            Assert.Equal("Research", browser.FindElement(By.Id("unitName")).GetAttribute("value"));
            Assert.Equal("11", browser.FindElement(By.Id("unitCode")).GetAttribute("value"));

            // A name with a quote reaches the fields whole.
            browser.FindElement(By.Id("SearchImage_pop")).Click();
            this.site.Until(b => panel.Displayed);
            // Found by link text, because Node cannot take a name with a quote.
            panel.FindElement(By.LinkText("Buyers' desk")).Click();
            this.site.Until(b => !panel.Displayed);
            Assert.Equal("Buyers' desk", browser.FindElement(By.Id("unitName")).GetAttribute("value"));
            Assert.Equal("14", browser.FindElement(By.Id("unitCode")).GetAttribute("value"));
        }

        [Fact]
        public void PopDataTreeSelectWritesCheckedNodesAndClearEmpties()
        {
            IWebDriver browser = this.site.Open("Trees.aspx");
            IWebElement panel = browser.FindElement(By.Id("divTreeview_popCheck"));
            browser.FindElement(By.Id("SearchImage_popCheck")).Click();
            this.site.Until(b => panel.Displayed);
            // Only 12 is clicked, yet 11 and 13 are also written, so they were already checked.
            // Names and codes come out in the same order, joined by commas.
            Box(browser, "dtree_popCheck", "12").Click();
            panel.FindElement(By.CssSelector("input[value='选择']")).Click();
            // Checked without waiting, right after the select button is clicked.
            Assert.False(panel.Displayed);
            Assert.Equal("Research,Testing,Sales", browser.FindElement(By.Id("unitNames")).GetAttribute("value"));
            Assert.Equal("11,13,12", browser.FindElement(By.Id("unitCodes")).GetAttribute("value"));

            browser.FindElement(By.Id("SearchImage_popCheck")).Click();
            this.site.Until(b => panel.Displayed);
            // The clear button empties both fields.
            panel.FindElement(By.CssSelector("input[value='清除']")).Click();
            Assert.Equal("", browser.FindElement(By.Id("unitNames")).GetAttribute("value"));
            Assert.Equal("", browser.FindElement(By.Id("unitCodes")).GetAttribute("value"));
        }

        [Fact]
        public void AreaTreePickIsPosted()
        {
            IWebDriver browser = this.site.Open("Area.aspx");
            browser.FindElement(By.Id("SearchImage_at_DTree1")).Click();
            this.site.Until(b => b.FindElement(By.Id("divTreeview_at_DTree1")).Displayed);
            // Opening the province and then the city makes the district link reachable, and
            // clicking it closes the panel.
            Plus(browser, "dtree_at_DTree1", "浙江省").Click();
            Plus(browser, "dtree_at_DTree1", "杭州市").Click();
            Node(browser, "dtree_at_DTree1", "西湖区").Click();
            this.site.Until(b => !b.FindElement(By.Id("divTreeview_at_DTree1")).Displayed);

            browser.FindElement(By.Id("submit")).Click();
            // Waits for the posted result. Only its end is checked: the picked name and its code,
            // each after a pipe.
            this.site.Until(b => b.FindElement(By.Id("result")).Text != "");
            Assert.EndsWith("|西湖区|330106", browser.FindElement(By.Id("result")).Text);
        }
    }
}
