/*
 * The load step only runs the base page. ConvertCourseTimesListToJson turns a course's time slots
 * into a JavaScript array of quoted slot codes.
 */
using System;
using StudentCenter;
using System.Text;

public partial class ASPXCGI_PersonPublic : PersonCGIPage
{
    protected override void OnLoad(EventArgs e)
    {
        base.OnLoad(e);
    }

    /// <summary>
    /// Each entry is Weekday plus a slot digit taken from StartTime: 9:00 gives 1, 10:40 gives 2,
    /// 13:00 gives 3 and 14:40 gives 4, and any other time adds no digit. For example, Weekday
    /// "Mon" at 10:40 and "Wed" at 13:00 give ['Mon2','Wed3']. An empty list gives "[]". These are
    /// the same digits that GetPostCourseTimes on the course management page parses back.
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
