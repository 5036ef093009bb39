/*
 * Returns one page of news as a JavaScript array of objects. The query values Next, PageSize,
 * BottomNewsID and TopNewsID are passed to NewsPage, and each entry of its NewsList is written
 * with its title and content encoded for JavaScript.
 */
using System;
using StudentCenter;

public partial class ASPXCGI_FetchNews : CGIPage
{
    protected override void OnLoad(EventArgs e)
    {

        base.OnLoad(e);

        string output;

        try
        {
            // Next is true only for the exact value "1". The int.Parse calls throw on a missing or
            // non-numeric value, and the catch then replaces the whole reply with the logError
            // text.
            var Next = Request.QueryString["Next"] == "1";
            var pageSize = int.Parse(Request.QueryString["PageSize"]);
            var bottomNewsID = int.Parse(Request.QueryString["BottomNewsID"]);
            var topNewsID = int.Parse(Request.QueryString["TopNewsID"]);
            output = "[";
            var NewsPage = new NewsPage(Next, pageSize, bottomNewsID, topNewsID);

            for (int index = 0; index < NewsPage.NewsList.Count; index++)
            {
                // A comma goes before every item except the first, so an empty NewsList gives
                // "[]".
                if (index > 0)
                {
                    output += ",";
                }
                output += string.Format(
                    "{{NewsID:  \"{0}\", NewsTitle: \"{1}\", NewsContent: \"{2}\", PostDateTime: \"{3}\"}}",
                    NewsPage.NewsList[index].NewsID,
                    Tools.Web.EncodeStringForJavaScript(NewsPage.NewsList[index].NewsTitle),
                    Tools.Web.EncodeStringForJavaScript(NewsPage.NewsList[index].NewsContent),
                    NewsPage.NewsList[index].PostDateTime
                    );
            }
            output += "]";

        }
        catch (Exception ex)
        {
            output = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, output);
    }
}
