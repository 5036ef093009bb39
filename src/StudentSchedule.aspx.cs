/*
 * Serves a student's course selection, with the query value Type choosing one of four actions. The
 * two list actions return JavaScript arrays of courses. SelectCourse and DropCourse change the
 * student's schedule and report the result. Every action uses the ID query value for the student,
 * and ConvertCourseTimesListToJson turns time slots into codes such as 'Mon1'.
 */
using System;
using StudentCenter;
using System.Collections.Generic;
using System.Text;

public partial class ASPXCGI_StudentCourse : StudentCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        // An unknown or missing Type writes nothing.
        switch (Request.QueryString["Type"])
        {
            case "SelectCourse":
                SelectCourse();
                break;
            case "DropCourse":
                DropCourse();
                break;
            case "GetSelectableCourses":
                GetSelectableCourses();
                break;
            case "GetSelectedCourses":
                GetSelectedCourses();
                break;
        }
    }

    private void GetSelectableCourses()
    {
        StringBuilder jsObject = new StringBuilder();
        try
        {
            // A bad ID throws in int.Parse, and the logError text is then appended.
            List<Course> courses = Course.GetSelectableCourses(int.Parse(Request.QueryString["ID"]));

            jsObject.Append("[");
            foreach (var course in courses)
            {
                // A length above 1 means at least one course follows the opening "[", so a comma
                // separates the entries.
                if (jsObject.Length > 1)
                {
                    jsObject.Append(",");
                }
                // Each course becomes
                // [courseID,'code','title',professorID,'professorName',credits, [slots]]. The text
                // fields are encoded and quoted, and the IDs and credits are bare numbers.
                jsObject.AppendFormat(
                    "[{0},'{1}','{2}',{3},'{4}',{5}, {6}]",
                    course.CourseID, Tools.Web.EncodeStringForJavaScript(course.CourseCode), Tools.Web.EncodeStringForJavaScript(course.Title), course.ProfessorID,
                    Tools.Web.EncodeStringForJavaScript(course.ProfessorName), course.Credits, ConvertCourseTimesListToJson(course));
            }
            jsObject.Append("]");
        }
        catch (Exception ex)
        {
            jsObject.Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, jsObject.ToString());
    }

    /// <summary>
    /// Same shape as the selectable list plus ScheduleID, which DropCourse takes to remove the
    /// entry.
    /// </summary>
    private void GetSelectedCourses()
    {
        StringBuilder jsObject = new StringBuilder();
        try
        {
            List<Course> courses = Course.GetSelectedCourses(int.Parse(Request.QueryString["ID"]));

            jsObject.Append("[");
            foreach (var course in courses)
            {
                if (jsObject.Length > 1)
                {
                    jsObject.Append(",");
                }
                // The format string leaves the inner array open, and the Append just below closes
                // it after the slots, giving
                // [id,'code','title',profID,'name',credits,scheduleID,[slots]].
                jsObject.AppendFormat(
                    "[{0},'{1}','{2}',{3},'{4}',{5},{6},{7}",
                    course.CourseID, Tools.Web.EncodeStringForJavaScript(course.CourseCode), Tools.Web.EncodeStringForJavaScript(course.Title), course.ProfessorID, Tools.Web.EncodeStringForJavaScript(course.ProfessorName),
                    course.Credits, course.ScheduleID, ConvertCourseTimesListToJson(course));
                jsObject.Append("]");
            }
            jsObject.Append("]");
        }
        catch (Exception ex)
        {
            jsObject.Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, jsObject.ToString());
    }

    /// <summary>
    /// Registers the student for CourseID and replies with the new ScheduleID and the course's time
    /// slots, e.g. {ScheduleID:12, CourseTimesList:['Mon1']}.
    /// </summary>
    private void SelectCourse()
    {
        string retVal;

        try
        {
            // A bare Course is filled with only its ID and time list, which is all
            // ConvertCourseTimesListToJson reads.
            Course course = new Course();
            int courseID = int.Parse(Request.QueryString["CourseID"]);
            int id = int.Parse(Request.QueryString["ID"]);
            course.CourseID = courseID;
            course.CourseTimesList = Course.GetCourseTimesList(courseID);
            // Course.SelectCourse is called inside the reply format, so the registration happens
            // while the reply is built. If it throws, the catch sends the logError text instead.
            retVal = string.Format("{{ScheduleID:{0}, CourseTimesList:{1}}}",
                Course.SelectCourse(id, courseID), ConvertCourseTimesListToJson(course));
        }
        catch (Exception ex)
        {
            retVal = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, retVal);
    }

    /// <summary>
    /// Removes the schedule entry given by ScheduleID for the student ID and replies {Success:1} or
    /// {Fail:1}. A parse failure or exception gives the logError text.
    /// </summary>
    private void DropCourse()
    {
        string retVal;

        try
        {
            var ok = Course.DropCourse(int.Parse(Request.QueryString["ID"]), int.Parse(Request.QueryString["ScheduleID"]));
            if (ok)
            {
                retVal = "{Success:1}";
            }
            else
            {
                retVal = "{Fail:1}";
            }
        }
        catch (Exception ex)
        {
            retVal = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, retVal);
    }

    /// <summary>
    /// Weekday plus a slot digit: 9:00, 10:40, 13:00 and 14:40 become 1 to 4, and any other time
    /// adds nothing. For example, "Thu" at 9:00 gives 'Thu1', and an empty list gives "[]".
    /// </summary>
    public string ConvertCourseTimesListToJson(Course c)
    {
        StringBuilder output = new StringBuilder("[");
        if (c.CourseTimesList.Count > 0)
        {
            var number = "";

            for (int i = 0; i < c.CourseTimesList.Count; i++)
            {
                switch(c.CourseTimesList[i].StartTime)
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

                if(i > 0)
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
