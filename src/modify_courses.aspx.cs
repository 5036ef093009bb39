/*
 * Serves course management, with the query value Type choosing the action. GetCourseList and
 * GetProfessorList return JavaScript arrays. UpdateCourse and AddNewCourse build a Course from
 * posted fields and pass it to the matching static Course call. DeleteCourse removes a course by
 * ID, and GetCourseTimes lists a course's time slots. Time slots travel as codes made of a weekday
 * plus a digit, which GetPostCourseTimes parses into CourseTime objects and GetCourseTimes writes
 * back out.
 */
using System;
using StudentCenter;
using System.Collections.Generic;
using System.Text;

public partial class ASPXCGI_CourseManage : AdminCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);

        string Type = Request.QueryString["Type"];

        // An unknown or missing Type matches no case, so no reply is written.
        switch (Type)
        {
            case "GetCourseList":
                GetCourseList();
                break;
            case "UpdateCourse":
                UpdateCourse();
                break;
            case "DeleteCourse":
                DeleteCourse();
                break;
            case "GetProfessorList":
                GetProfessorList();
                break;
            case "AddNewCourse":
                AddNewCourse();
                break;
            case "GetCourseTimes":
                GetCourseTimes();
                break;
        }
    }

    private void GetCourseList()
    {
        StringBuilder jsObject = new StringBuilder();
        try
        {
            jsObject.Append("[");
            
            // Every course from CourseList becomes one object. Text fields are encoded and
            // single-quoted, while IDs, grade and credits are bare numbers.
            foreach (var course in new CourseList().Courses)
            {
                // A length above 1 means an object already follows the opening "[", so a comma is
                // needed first.
                if (jsObject.Length > 1)
                {
                    jsObject.Append(",");
                }                
                jsObject.AppendFormat(
                   "{{CourseID:{0}, Code:'{1}', Title:'{2}', Grade:{3}, Term:'{4}', ProfessorID:{5}, ProfessorName:'{6}', Credits:{7}}}",
                   course.CourseID, Tools.Web.EncodeStringForJavaScript(course.CourseCode), Tools.Web.EncodeStringForJavaScript(course.Title),
                   course.Grade, Tools.Web.EncodeStringForJavaScript(course.Term), course.ProfessorID, Tools.Web.EncodeStringForJavaScript(course.ProfessorName), course.Credits
                );
            }
            
            jsObject.Append("]");
        }
        catch (Exception ex)
        {
            // Clear drops any partly built array, so a failure returns only the logError text.
            jsObject.Clear().Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, jsObject.ToString());
    }

    /// <summary>
    /// Reads all course fields from the POST body and replies {Success:1} or {Fail:1} based on
    /// Course.UpdateCourse. A missing or non-numeric CourseID, Grade, ProfessorID or Credits throws
    /// in Parse and returns the logError text.
    /// </summary>
    private void UpdateCourse()
    {
        string retVal;

        try
        {
            //Fill a Course object with the data members from POST
            Course course = new Course();
            course.CourseID = int.Parse(Request.Form["CourseID"]);
            course.CourseCode = Request.Form["Code"];
            course.Title = Request.Form["Title"];
            course.Grade = int.Parse(Request.Form["Grade"]);
            course.Term = Request.Form["Term"];
            course.ProfessorID = int.Parse(Request.Form["ProfessorID"]);
            // Credits is parsed as a double, so fractional credits such as 1.5 are accepted.
            course.Credits = double.Parse(Request.Form["Credits"]);
            // Replaces the course's time slots only when a TimeTable field was posted.
            GetPostCourseTimes(course);

            if (Course.UpdateCourse(course))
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
    /// Parses TimeTable, e.g. "Mon1,Wed3,", into CourseTime entries (Mon, 9:00) and (Wed, 13:00).
    /// Empty pieces from extra commas are dropped. When the field is absent, CourseTimesList is
    /// left as it was.
    /// </summary>
    private void GetPostCourseTimes(Course c)
    {
        if (Request.Form["TimeTable"] != null)
        {
            char[] sep = { ',' };

            var timetable = Request.Form["TimeTable"].Split(sep, StringSplitOptions.RemoveEmptyEntries);

            c.CourseTimesList = new List<CourseTime>();

            for (int i = 0; i < timetable.Length; i++)
            {
                // The first three characters are the day and the fourth is the slot digit. A piece
                // shorter than four characters makes Substring throw, and the calling method
                // catches it.
                var day = timetable[i].Substring(0, 3);

                string time;

                switch (timetable[i].Substring(3, 1))
                {
                    case "1":
                        time = "9:00";
                        break;
                    case "2":
                        time = "10:40";
                        break;
                    case "3":
                        time = "13:00";
                        break;
                    case "4":
                        time = "14:40";
                        break;
                    // A digit outside 1 to 4 still adds an entry, but with an empty start time.
                    default:
                        time = string.Empty;
                        break;
                }

                var courseTime = new CourseTime(day, time);

                c.CourseTimesList.Add(courseTime);
            }
        }
    }

    private void DeleteCourse()
    {
        string retVal;

        try
        {
            // CourseID is passed as the raw query string without parsing.
            if (Course.DeleteCourse(Request.QueryString["CourseID"]))
            {
                retVal = "{Success:1}";
            }
            else
            {
                // The failure reply here is {Fail:0}, unlike the {Fail:1} used by UpdateCourse.
                retVal = "{Fail:0}";
            }
        }
        catch (Exception ex)
        {
            retVal = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, retVal);
    }

    private void GetProfessorList()
    {
        StringBuilder jsObject = new StringBuilder();
        try
        {
            jsObject.Append("[");

            foreach (var teacher in Teacher.GetProfessorList())
            {
                if (jsObject.Length > 1)
                {
                    jsObject.Append(",");
                }
                // Each professor becomes [professorID,'encoded name'].
                jsObject.AppendFormat("[{0},'{1}']", teacher.ProfessorID, Tools.Web.EncodeStringForJavaScript(teacher.ProfessorName));
            }

            jsObject.Append("]");
        }
        catch (Exception ex)
        {
            jsObject.Clear().Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, jsObject.ToString());
    }

    /// <summary>
    /// Creates a course from the same posted fields as UpdateCourse, without a CourseID, and
    /// replies with the CourseID the course object holds after Course.AddNewCourse, e.g.
    /// {Success:1, CourseID:42}.
    /// </summary>
    private void AddNewCourse()
    {
        string retVal;

        try
        {
            //Fill a Course object with the data members from POST
            Course course = new Course();
            course.CourseCode = Request.Form["Code"];
            course.Title = Request.Form["Title"];
            course.Grade = int.Parse(Request.Form["Grade"]);
            course.Term = Request.Form["Term"];
            course.ProfessorID = int.Parse(Request.Form["ProfessorID"]);
            course.Credits = double.Parse(Request.Form["Credits"]);
            GetPostCourseTimes(course);
            Course.AddNewCourse(course);

            retVal = "{Success:1, CourseID:" + course.CourseID + "}";
        }
        catch (Exception ex)
        {
            retVal = logError(ex);
        }

        Tools.Web.ResponseJsObjectString(Page, retVal);
    }

    private void GetCourseTimes()
    {
        // CourseID is parsed before the try, so a missing or non-numeric value throws without
        // passing through logError.
        int courseID = int.Parse(Request.QueryString["CourseID"]);

        StringBuilder output = new StringBuilder();

        try
        {
            var times = Course.GetCourseTimesList(courseID);

            // A course with no slots replies "{}" rather than an empty array.
            if (times.Count > 0)
            {
                output.Append("[");

                var number = "";

                for (int i = 0; i < times.Count; i++)
                {
                    switch(times[i].StartTime)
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
                    // Each slot becomes {CourseTimeID:5, Time:'Mon1'}, which uses the same digit
                    // mapping as GetPostCourseTimes in reverse. A start time outside the four
                    // slots gives the bare weekday.
                    output.AppendFormat("{{CourseTimeID:{0}, Time:'{1}'}}", times[i].CourseTimeID, times[i].Weekday + number);                    
                }
            
                output.Append("]");
            }
            else
            {
                output.Append("{}");
            }
        }
        catch (Exception ex)
        {
            output.Append(logError(ex));
        }

        Tools.Web.ResponseJsObjectString(Page, output.ToString());

    }
}
