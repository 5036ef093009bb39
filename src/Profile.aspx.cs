/*
 * Serves profile requests for the person held in p, and the query value Type picks the action.
 * GetProfile returns email, about text and picture length as a JavaScript object. GetProfilePic
 * streams the stored image bytes or redirects to a default image. UpdateProfile saves posted
 * fields and an optional uploaded picture, then returns the browser to the referring page.
 */
using System;
using System.Web;
using StudentCenter;

public partial class ASPXCGI_Profile : PersonCGIPage
{
    protected override void OnLoad(EventArgs e)
    {

        base.OnLoad(e);

        string Type = Request.QueryString["Type"];

        // A missing or unrecognised Type matches no case, so nothing is written after the base
        // page's load.
        switch (Type)
        {
            case "GetProfile":
                GetProfile();
                break;
            case "GetProfilePic":
                GetProfilePic();
                break;
            case "UpdateProfile":
                UpdateProfile();
                break;
        }

    }

    #region GET METHODS
    private void GetProfile()
    {
        string output;

        try
        {
            // ProfilePicLen is written unquoted, so the client receives it as a number.
            var MyProfile = p.GetProfile();
            output = string.Format(
            "{{EmailAddress: \"{0}\", AboutMe: \"{1}\", ProfilePicLen: {2}}}",
            Tools.Web.EncodeStringForJavaScript(MyProfile.EmailAddress),
            Tools.Web.EncodeStringForJavaScript(MyProfile.AboutMe),
            MyProfile.ProfilePicLen);
        }
        catch (Exception ex)
        {
            output = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, output);
    }

    private void GetProfilePic()
    {
        byte[] pic = null;
        try
        {
            pic = p.GetProfilePic();
        }
        catch (Exception ex)
        {
            // On failure the exception is only logged and nothing is written, so the response
            // carries no image.
            log(ex.ToString());
            return;
        }
        // A null result from GetProfilePic means there is no stored picture.
        if (pic == null)
        {
            //Redirect to the default profile picture if the user doesn't have a profile picture
            Response.Redirect("../DefaultProfilePic.jpeg", true);
        }
        else
        {            
            // Clear removes anything already buffered so that only the image bytes are sent. The
            // two no-cache headers stop the browser from reusing an old picture, and End finishes
            // the response.
            Response.Clear();
            Response.CacheControl = "no-cache";
            Response.AddHeader("Pragma", "No-Cache");            
            Response.BinaryWrite(pic);
            Response.End();
        }
    }
    #endregion

    #region POST METHODS
    private void UpdateProfile()
    {
        try
        {
            //Get uploaded file from user and store it in PicContent as a ByteArray
            byte[] picContent = null;
            // Only the first uploaded file is used, and an empty file counts as no picture, so
            // picContent stays null.
            if (Request.Files.Count > 0 && Request.Files[0].ContentLength > 0)
            {
                picContent = new byte[Request.Files[0].ContentLength];
                Request.Files[0].InputStream.Read(picContent, 0, Request.Files[0].ContentLength);
            }

            //If this Response.Clear() isn't called, the binary data from the image 
            //will be mixed in the output
            Response.Clear();

            var PreferredName = Request.Form["PreferredName"];

            // The PreferredName cookie is updated only when UpdateProfile returns true, so the
            // cookie keeps its old value if the save fails.
            if (p.UpdateProfile(PreferredName, Request.Form["EmailAddress"], Request.Form["AboutMe"], picContent))
            {
                HttpCookie newNamesCookie = new HttpCookie("PreferredName", PreferredName);
                newNamesCookie.Expires = DateTime.Now.AddYears(2);
                Response.Cookies.Add(newNamesCookie);
            }

            Response.CacheControl = "no-cache";
            Response.AddHeader("Pragma", "No-Cache");
            // Sends the browser back to the page the form was posted from, taken from the
            // request's UrlReferrer.
            Response.Redirect(Request.UrlReferrer.ToString());
            Response.End();
        }
        catch (Exception ex)
        {
            logError(ex);
        }
    }
    #endregion
}
