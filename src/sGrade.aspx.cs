/*
 * Serves grading data for a professor, with Type choosing between two lists. LoadCourseList
 * returns the courses for the ID query value, and LoadGradingList returns the students in the
 * course given by CourseID. Both build a JavaScript array of objects and send it with
 * ResponseJsObjectString, or add the logError text on failure.
 */
using System;
using StudentCenter;
using System.Text;

public partial class ASPXCGI_ProfessorGrading : ProfessorCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        string Type = Request.QueryString["Type"];

        // Any other Type, or none, writes nothing.
        switch (Type)
        {
            case "LoadCourseList":
                LoadCourseList();
                break;
            case "LoadGradingList":
                LoadGradingList();
                break;
            default:
                break;
        }
    }

    private void LoadCourseList()
    {
        var output = new StringBuilder();

        try
        {
            // int.Parse throws on a missing or non-numeric ID, which the catch turns into logError
            // text after whatever was built so far.
            var courseList = Course.GetProfessorCourseList(int.Parse(Request.QueryString["ID"]));
            output.Append("[");

            foreach (var course in courseList)
            {
                // A length above 1 means an entry already follows "[", so a comma is needed before
                // the next one.
                if (output.Length > 1)
                {
                    output.Append(",");
                }

                // Title and code are encoded and quoted, while CourseID is a bare number, e.g.
                // {CourseTitle:'Algebra', CourseCode:'MA101', CourseID:7}.
                output.AppendFormat("{{CourseTitle:'{0}', CourseCode:'{1}', CourseID:{2}}}", Tools.Web.EncodeStringForJavaScript(course.Title), Tools.Web.EncodeStringForJavaScript(course.CourseCode), course.CourseID);
            }

            output.Append("]");
        }
        catch (Exception ex)
        {
            output.Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, output.ToString());
    }

    private void LoadGradingList()
    {
        var output = new StringBuilder();

        try
        {
            var studentList = Course.GetProfessorGradingList(int.Parse(Request.QueryString["CourseID"]));
            output.Append("[");

            foreach (var student in studentList)
            {
                if (output.Length > 1)
                {
                    output.Append(",");
                }                

                // All three values are single-quoted, so ScheduleID and Score reach the client as
                // strings. Only the student name is encoded.
                output.AppendFormat("{{ScheduleID:'{0}', StudentName:'{1}', Score:'{2}'}}", student.ScheduleID, Tools.Web.EncodeStringForJavaScript(student.StudentName), student.Score);
            }

            output.Append("]");
        }
        catch (Exception ex)
        {
            output.Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, output.ToString());
    }
}
