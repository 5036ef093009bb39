/*
 * Replies with the value from s.GetGrade() as a percent string, e.g. 87.5 gives {Grade:"87.5%"}.
 * If the call throws, the reply is the text returned by logError instead.
 */
using System;
using StudentCenter;

public partial class ASPXCGI_GetGrade : StudentCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
        string output;
        try
        {
            double grade = s.GetGrade();
            output = string.Format("{{Grade:\"{0}%\"}}", grade);
        }
        catch (Exception ex)
        {
            output = logError(ex);
        }
        Tools.Web.ResponseJsObjectString(Page, output);
    }
}
