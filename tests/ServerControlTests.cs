/*
 * Exercises server-side behaviour over HTTP through SiteFixture. The example page must render
 * every control, and ExtCalendar must move its visible month and select days through postback
 * events. The input controls must read back wrapped text, checked items and a posted date.
 * MyRepeater must handle its link postbacks, the template controls must render their content, and
 * WebFileUpload must save only allowed files. Most tests post the page they just fetched, so that
 * page's hidden fields go with the post.
 */
using System;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>The controls whose jobs run on the server, read and posted over HTTP.</summary>
    [Collection("Site")]
    public class ServerControlTests
    {
        private readonly SiteFixture site;

        public ServerControlTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void ExampleRendersEveryControl()
        {
            string page = this.site.Get("Example.aspx?name=Ann");
            // Each ID only has to occur somewhere in the markup; this checks presence only.
            foreach (string id in new[] { "DropList1_dl", "AreaDropList1_DP1_dl", "City_p", "dtree_DataTree1", "SearchImage_PopDataTree1",
                "SearchImage_AreaTree1_DTree1", "PopCalendar1_CImage1", "idCalendarBox", "ExtCalendar1", "Tips_ControlTips1",
                "WrapTextBox1", "MyCheckBoxList1", "MyRepeater1", "TemplateTest1", "WebFileUpload1" })
            {
                Assert.Contains(id, page);
            }
            // The page-title tip script is bound to elements through their mouseover handler.
            Assert.Contains("onmouseover=\"plts(", page);
            Assert.Contains("圆角表格", page);
            Assert.Contains("GetQueryString(\"name\"): Ann", page);
            // The page shows the SubString cut, which keeps four characters and adds dots.
            Assert.Contains("SubString(\"弹出式日期选择控件\", 4): 弹出式日...", page);
        }

        [Fact]
        public void ExtCalendarYearLinksMoveVisibleDateAndDaysStillSelect()
        {
            string page = this.site.Get("Calendar.aspx");
            // The result shows the visible month, then the selected date. 0001-01-01 is
            // DateTime.MinValue, so no date is selected yet.
            Assert.Equal("2020-05|0001-01-01", SiteFixture.Text(page, "result"));
            Assert.Contains("cal_btnPrevYear", page);

            // A postback to cal with PrevYearClick moves the visible date back one year, from
            // 2020-05 to 2019-05.
            string previous = this.site.Post("Calendar.aspx", page, ("__EVENTTARGET", "cal"), ("__EVENTARGUMENT", "PrevYearClick"));
            Assert.Equal("2019-05|0001-01-01", SiteFixture.Text(previous, "result"));
            string next = this.site.Post("Calendar.aspx", previous, ("__EVENTTARGET", "cal"), ("__EVENTARGUMENT", "NextYearClick"));
            Assert.Equal("2020-05|0001-01-01", SiteFixture.Text(next, "result"));

            // Day arguments count days from 2000-01-01, so 2020-05-15 gives 7440, and the page
            // must contain that number as a quoted argument.
            string day = (new DateTime(2020, 5, 15) - new DateTime(2000, 1, 1)).Days.ToString();
            Assert.Contains("'" + day + "'", next);
            string selected = this.site.Post("Calendar.aspx", next, ("__EVENTTARGET", "cal"), ("__EVENTARGUMENT", day));
            // Selecting a day keeps the visible month.
            Assert.Equal("2020-05|2020-05-15", SiteFixture.Text(selected, "result"));
        }

        [Fact]
        public void InputsReadBackWrappedTextCheckedItemsAndPostedDate()
        {
            string page = this.site.Get("Inputs.aspx");
            // Text can be read on the first request, before the children exist.
            Assert.Equal("2021-03-04", SiteFixture.Text(page, "result"));
            // Setting SelectedValues and SelectedTexts checks the matching items.
            Assert.Matches("<input id=\"cbl_1\"[^>]*checked", page);
            Assert.Matches("<input id=\"cbl_2\"[^>]*checked", page);
            Assert.DoesNotMatch("<input id=\"cbl_0\"[^>]*checked", page);
            Assert.Matches("<input id=\"cbl2_1\"[^>]*checked", page);
            Assert.DoesNotMatch("<input id=\"cbl2_0\"[^>]*checked", page);
            // SetTextBox presets the box and the hidden field.
            Assert.Matches("value=\"2021-03-04\"[^>]*name=\"pc\\$CalendarText\"", page);
            Assert.Matches("name=\"pc\\$hiddenField\" value=\"2021-03-04\"", page);

            string posted = this.site.Post("Inputs.aspx", page, ("wrap", "a b\r\nc"), ("plain", "a b\r\nc"), ("cbl$0", "a"), ("cbl$2", "c"),
                ("pc$hiddenField", "2022-07-08"), ("submit", "OK"));
            // The fields are, in order: wrapped text, plain text, checked values, checked texts,
            // the posted hidden value and the date read from it. The wrapping box returns its text
            // with a break tag, while the plain box returns it as typed.
            Assert.Equal("ab<br /> c|a b\r\nc|a,c|A,C|2022-07-08|2022-07-08", SiteFixture.Text(posted, "result"));
            // The wrapping box itself shows the text as it was typed.
            Assert.Matches("<textarea[^>]* name=\"wrap\"[^>]*>\\s*a b\r\nc</textarea>", posted);

            string empty = this.site.Post("Inputs.aspx", page, ("pc$hiddenField", "not a date"), ("submit", "OK"));
            // This post comes from the first page with no other fields, so the text fields and
            // lists come back empty, and a value that is not a date reads as DateTime.MinValue.
            Assert.Equal("||||not a date|0001-01-01", SiteFixture.Text(empty, "result"));
        }

        [Fact]
        public void MyRepeaterListsNamesAndShowsThePostedOne()
        {
            string page = this.site.Get("Templates.aspx");
            // Captures each link's postback target and text; the quotes appear encoded as &#39; in
            // the href.
            MatchCollection links = Regex.Matches(page, "__doPostBack\\(&#39;([^&]+)&#39;,&#39;&#39;\\)\">([^<]*)</a>");
            Assert.Equal(new[] { "张三", "李四" }, new[] { links[0].Groups[2].Value, links[1].Groups[2].Value });

            // Posting the second link's target as __EVENTTARGET acts as a click on it.
            string posted = this.site.Post("Templates.aspx", page, ("__EVENTTARGET", links[1].Groups[1].Value), ("__EVENTARGUMENT", ""));
            Assert.Equal("选择项是：李四", SiteFixture.Text(posted, "rep_lb1"));
        }

        [Fact]
        public void TemplateAndEllipseTableRenderTheirContent()
        {
            string page = this.site.Get("Templates.aspx");
            Assert.Matches("<span id=\"tt\">\\s*<b id=\"inner\">template body</b>\\s*</span>", page);
            Assert.Matches("<td width=\"100%\" height=\"84\">\\s*rounded text\\s*<span id=\"nested\">nested control</span>\\s*</td>", page);
            // The table's content is rendered only once.
            Assert.Single(Regex.Matches(page, "rounded text"));
        }

        [Fact]
        public void WebFileUploadSavesAllowedFilesOnly()
        {
            // The folder lies inside the fixture's own temporary copy of the site.
            string folder = Path.Combine(this.site.Root, "upload");
            string page = this.site.Get("Upload.aspx");

            // Posts a six-byte GIF header under the file field's name, together with the button's
            // field.
            string saved = this.site.PostFile("Upload.aspx", page, "up$SeaFileUpload1", "logo.gif", Encoding.ASCII.GetBytes("GIF89a"), ("up$Button1", "上传"));
            Assert.Equal("上传成功", SiteFixture.Text(saved, "up_Label1"));
            Assert.Equal("~/upload/logo.gif", SiteFixture.Text(saved, "url"));
            Assert.Equal("GIF89a", File.ReadAllText(Path.Combine(folder, "logo.gif")));

            // A .exe name is refused, whatever the content.
            string wrongType = this.site.PostFile("Upload.aspx", page, "up$SeaFileUpload1", "run.exe", new byte[10], ("up$Button1", "上传"));
            Assert.Equal("上传失败，格式或大小不允许", SiteFixture.Text(wrongType, "up_Label1"));
            Assert.Equal("", SiteFixture.Text(wrongType, "url"));
            // At 2048 bytes the file is refused even though its extension is allowed.
            string tooLarge = this.site.PostFile("Upload.aspx", page, "up$SeaFileUpload1", "big.gif", new byte[2048], ("up$Button1", "上传"));
            Assert.Equal("上传失败，格式或大小不允许", SiteFixture.Text(tooLarge, "up_Label1"));
            // Only the accepted file was written; the refused uploads left nothing behind.
            Assert.Equal(new[] { "logo.gif" }, Array.ConvertAll(Directory.GetFiles(folder), Path.GetFileName));
        }
    }
}
