/*
 * Builds paging data from the PageSize query value through NewsPaging, e.g. {MaxNewsID:  "40",
 * MinNewsID: "1", TotalPage: 4}. The two IDs are quoted strings and TotalPage is a bare number. A
 * bad PageSize or any exception sends the logError text instead.
 */
using System;
using StudentCenter;

public partial class ASPXCGI_InitializeNewsPage : CGIPage
{
    protected override void OnLoad(EventArgs e)
    {

        base.OnLoad(e);

        string output;

        try
        {
            var Paging = new NewsPaging(int.Parse(Request.QueryString["PageSize"]));
            output = string.Format(
                "{{MaxNewsID:  \"{0}\", MinNewsID: \"{1}\", TotalPage: {2}}}",
                Paging.MaxNewsID, Paging.MinNewsID, Paging.TotalPage);
        }
        catch (Exception ex)
        {
            output = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, output);
    }
}
