/*
 * Builds a News item from the NewsTitle and NewsContent form fields and calls UploadNews. It
 * records the result in a NewsPostStatus cookie, "1" on success and "-1" otherwise, then redirects
 * back to NewsUploader.html.
 */
using System;
using System.Web;
using StudentCenter;

public partial class ASPXCGI_UploadNews : AdminCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        News news = new News(Request.Form["NewsTitle"], Request.Form["NewsContent"]);

        HttpCookie newCookieNewsUploadStatus;

        if (news.UploadNews())
        {
            newCookieNewsUploadStatus = new HttpCookie("NewsPostStatus", "1");
        }
        else
        {
            newCookieNewsUploadStatus = new HttpCookie("NewsPostStatus", "-1");
        }

        // The cookie has no Expires, so it is a session cookie. It has to be added before the
        // redirect, which ends the response.
        Response.Cookies.Add(newCookieNewsUploadStatus);

        //Redirect back to the news uploader
        Response.Redirect("../NewsUploader.html", true);
    }
}
