/*
 * Passes the LastReadNewsID query value to UnreadNews and replies with its UnreadNewsCount as a
 * quoted string, e.g. {UnreadNewsCount:  "3"}. Any exception replaces the reply with the logError
 * text.
 */
using System;
using StudentCenter;

public partial class ASPXCGI_InitializeNewsCount : CGIPage
{
    protected override void OnLoad(EventArgs e)
    {

        base.OnLoad(e);

        string output;

        try
        {
            string lastReadNewsID = Request.QueryString["LastReadNewsID"];
            var unreadNews = new UnreadNews(lastReadNewsID);
            output = string.Format("{{UnreadNewsCount:  \"{0}\"}}", unreadNews.UnreadNewsCount);
        }
        catch (Exception ex)
        {
            output = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, output);
    }
}
