/*
 * Checks over HTTP that the area drop list, the province-and-city lists and the area tree on
 * Area.aspx write their embedded area data into the page as client script or options, and that
 * posting their form fields reads the codes and names back. Each test fetches the page, asserts on
 * its markup, then posts that page's hidden fields plus the control fields through SiteFixture and
 * reads the result element. Levels.aspx is fetched between Area.aspx requests to show that
 * controls with the same ID keep separate data on each page.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace DalvaRix.Tests
{
    /// <summary>The controls that read the embedded area data, and the served styles and images.</summary>
    [Collection("Site")]
    public class AreaTests
    {
        /// <summary>
        /// The one fixture shared by every class in the "Site" collection, so all requests go to
        /// the same running site.
        /// </summary>
        private readonly SiteFixture site;

        public AreaTests(SiteFixture site)
        {
            this.site = site;
        }

        [Fact]
        public void AreaDropListListsTheAreasAndReadsThePostedCodes()
        {
            string page = this.site.Get("Area.aspx");
            // Two AddSelect calls mean two levels, province and city, so no county entries are
            // written.
            Assert.Equal(2, Regex.Matches(page, "adl_DP1_dl\\.AddSelect\\(").Count);
            Assert.Contains("adl_DP1_dl.AddSelectItem('河北省','86','130000');", page);
            Assert.Contains("adl_DP1_dl.AddSelectItem('唐山市','130000','130200');", page);
            Assert.DoesNotContain("adl_DP1_dl.AddSelectItem('路南区'", page);
            // The three-level list adds a county level, and only that list has the district.
            Assert.Equal(3, Regex.Matches(page, "adl3_DP1_dl\\.AddSelect\\(").Count);
            Assert.Contains("adl3_DP1_dl.AddSelectItem('路南区','130200','130202');", page);

            string posted = this.site.Post("Area.aspx", page, ("adl_DP1_prov", "110000"), ("adl_DP1_city", "110100"), ("adl$DP1$SText", "北京市,市辖区"));
            // The result opens with the posted codes joined by a comma, then the posted text, each
            // followed by a bar.
            Assert.StartsWith("110000,110100|北京市,市辖区|", SiteFixture.Text(posted, "result"));
            // The posted city is written back with a fourth 'true' argument, which marks it as
            // chosen.
            Assert.Contains("adl_DP1_dl.AddSelectItem('市辖区','110000','110100','true');", posted);

            // A list with the same ID and another level has its own areas.
            Assert.Contains("adl_DP1_dl.AddSelectItem('路南区','130200','130202');", this.site.Get("Levels.aspx"));
            // This fetch comes after Levels.aspx, so data loaded for that page must not carry over
            // to this one.
            Assert.DoesNotContain("adl_DP1_dl.AddSelectItem('路南区'", this.site.Get("Area.aspx"));
        }

        [Fact]
        public void ProvinceAndCityPostsProvinceAndCityName()
        {
            string page = this.site.Get("Area.aspx");
            Assert.Contains("<option>请选择省</option><option>北京市</option><option>河北省</option><option>浙江省</option><option>广东省</option></select>", page);
            // The option text is the city name, and its value is the province and city names
            // joined.
            Assert.Contains("group[2][3]=new Option(\"秦皇岛市\",\"河北省秦皇岛市\");", page);

            string posted = this.site.Post("Area.aspx", page, ("pc_p", "河北省"), ("pc", "河北省唐山市"));
            Assert.Contains("|河北省唐山市|", SiteFixture.Text(posted, "result"));
            // The first post differs from the rendered state, so the change event fires.
            Assert.Equal("TextChanged", SiteFixture.Text(posted, "changed"));
            Assert.Contains("<option selected>河北省</option>", posted);
            Assert.Contains("<option value=\"河北省石家庄市\">石家庄市</option><option value=\"河北省唐山市\" selected>唐山市</option>", posted);
            Assert.DoesNotContain("杭州市</option>", posted);

            string again = this.site.Post("Area.aspx", posted, ("pc_p", "河北省"), ("pc", "河北省唐山市"));
            // Posting the same choice again from the posted page raises no change event.
            Assert.Equal("", SiteFixture.Text(again, "changed"));

            // Inside a naming container the lists carry its names, and the city is read back.
            Assert.Contains("<select id=\"box_pc\" name=\"box$pc\">", page);
            // Field names take the container's prefix, joined by $.
            string nested = this.site.Post("Area.aspx", page, ("box$pc_p", "浙江省"), ("box$pc", "浙江省杭州市"));
            Assert.Contains("||浙江省杭州市|", SiteFixture.Text(nested, "result"));
        }

        [Fact]
        public void AreaTreeHoldsTheAreasAndReadsThePostedPick()
        {
            string page = this.site.Get("Area.aspx");
            Assert.Contains("dat_DTree1.add('86','-1','地区列表');", page);
            Assert.Contains("dat_DTree1.add(\"330000\",\"86\",\"浙江省\"", page);
            Assert.Contains("dat_DTree1.add(\"330106\",\"330100\",\"西湖区\"", page);
            // A tree with the same ID and another level has its own areas.
            Assert.DoesNotContain("dat_DTree1.add(\"330106\"", this.site.Get("Levels.aspx"));
            Assert.Contains("dat_DTree1.add(\"330106\"", this.site.Get("Area.aspx"));

            string posted = this.site.Post("Area.aspx", page, ("at$TextBox1", "西湖区"), ("at$HiddenField1", "330106"));
            // The tree's text box and hidden field end the result, name first and then code.
            Assert.EndsWith("|西湖区|330106", SiteFixture.Text(posted, "result"));
        }

        [Fact]
        public void LinkedStylesAndImagesAreServed()
        {
            string page = this.site.Get("Area.aspx");
            // The link and image URLs are taken from the markup, and ContentType resolves them
            // against the site and checks the type that is served.
            Assert.Equal("text/css", this.site.ContentType(Regex.Match(page, "<link href=\"([^\"]+)\"").Groups[1].Value));
            Assert.Equal("image/gif", this.site.ContentType(Regex.Match(page, "id=\"SearchImage_at_DTree1\" src=\"([^\"]+)\"").Groups[1].Value));
        }
    }
}
