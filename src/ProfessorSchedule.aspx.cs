/*
 * Returns the schedule for the professor whose ID is in the query string, as a JavaScript array of
 * arrays. Course.GetProfessorSchedule supplies the courses, each course becomes one inner array,
 * and ConvertCourseTimesListToJson adds its time slots as the last element.
 */
using System;
using StudentCenter;
using System.Collections.Generic;
using System.Text;

public partial class ASPXCGI_ProfessorSchedule : ProfessorCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        StringBuilder jsObject = new StringBuilder();
        try
        {
            // int.Parse throws on a missing or non-numeric ID, and that exception goes to the
            // catch.
            List<Course> courses = Course.GetProfessorSchedule(int.Parse(Request.QueryString["ID"]));

            jsObject.Append("[");
            foreach (var course in courses)
            {
                // A length above 1 means something follows the opening "[", so a comma is needed
                // before the next course.
                if (jsObject.Length > 1)
                {
                    jsObject.Append(",");
                }
                // Each course is written as ['code','title',grade,credits,[slots]]. Code and title
                // are encoded and quoted, while grade and credits are written raw as numbers.
                jsObject.AppendFormat(
                    "['{0}','{1}',{2},{3},{4}]",
                    Tools.Web.EncodeStringForJavaScript(course.CourseCode), Tools.Web.EncodeStringForJavaScript(course.Title), course.Grade, course.Credits, ConvertCourseTimesListToJson(course));
            }
            jsObject.Append("]");
        }
        catch (Exception ex)
        {
            // The logError text is appended to whatever the builder already holds, so a failure
            // partway through leaves part of the array in front of it.
            jsObject.Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, jsObject.ToString());
    }

    /// <summary>
    /// Builds the same slot codes as the other course pages, e.g. Weekday "Tue" at 14:40 gives
    /// 'Tue4'. A time outside the four listed slots gives the bare weekday, and an empty list gives
    /// "[]".
    /// </summary>
    public string ConvertCourseTimesListToJson(Course c)
    {
        StringBuilder output = new StringBuilder("[");
        if (c.CourseTimesList.Count > 0)
        {
            var number = "";

            for (int i = 0; i < c.CourseTimesList.Count; i++)
            {
                switch (c.CourseTimesList[i].StartTime)
                {
                    case "9:00":
                        number = "1";
                        break;
                    case "10:40":
                        number = "2";
                        break;
                    case "13:00":
                        number = "3";
                        break;
                    case "14:40":
                        number = "4";
                        break;
                    default:
                        number = string.Empty;
                        break;
                }

                if (i > 0)
                {
                    output.Append(",");
                }
                output.AppendFormat("'{0}'", c.CourseTimesList[i].Weekday + number);

            }
        }
        output.Append("]");
        return output.ToString();
    }
}
