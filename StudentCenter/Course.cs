/*
 * Reads and writes courses, their weekly times and students' choices of them through Tools'
 * queries with ? placeholders. Every course read goes through GetCourses, which joins each course
 * with its professor and with at most one student's Schedule row, then loads each course's times
 * with a separate query per course. Writes to Course are followed by SaveCourseTimes, which
 * replaces the stored times only when the course carries a CourseTimesList. Schedule rows link
 * students to courses: SelectCourse adds one, DropCourse removes one, and the grading list reads
 * them with each student's score.
 */
using System;
using System.Collections.Generic;

namespace StudentCenter
{
    public class Course
    {
        public int CourseID { get; set; }
        public string CourseCode { get; set; }
        public string Title { get; set; }
        public int Grade { get; set; }
        public string Term { get; set; }
        public int ProfessorID { get; set; }
        public string ProfessorName { get; set; }
        public double Credits { get; set; }
        //The student's choice of this course, 0 when not chosen
        public int ScheduleID { get; set; }
        //null when the times are not known: saving the course then keeps its stored times
        public List<CourseTime> CourseTimesList { get; set; }

        //The courses with their times; ScheduleID is of the student whose ID comes first in values
        internal static List<Course> GetCourses(string where, params object[] values)
        {
            var courses = new List<Course>();
            // where is pasted into the SQL as text, so its own ? marks take the values after the
            // first; for example GetProfessorSchedule passes (0, professorID): 0 fills s.StudentID
            // and professorID fills c.ProfessorID.
            using (var reader = Tools.Query(
                "SELECT c.CourseID, c.CourseCode, c.Title, c.Grade, c.Term, c.ProfessorID, p.Name, c.Credits, s.ScheduleID " +
                "FROM Course c JOIN Person p ON p.PersonID = c.ProfessorID " +
                "LEFT JOIN Schedule s ON s.CourseID = c.CourseID AND s.StudentID = ? " + where + " ORDER BY c.CourseID", values))
            {
                while (reader.Read())
                {
                    // A course with no Schedule row for the student comes back from the LEFT JOIN
                    // with NULL there, which becomes ScheduleID 0.
                    courses.Add(new Course
                    {
                        CourseID = reader.GetInt32(0),
                        CourseCode = reader.GetString(1),
                        Title = reader.GetString(2),
                        Grade = reader.GetInt32(3),
                        Term = reader.GetString(4),
                        ProfessorID = reader.GetInt32(5),
                        ProfessorName = reader.GetString(6),
                        Credits = reader.GetDouble(7),
                        ScheduleID = reader.IsDBNull(8) ? 0 : reader.GetInt32(8)
                    });
                }
            }
            // Times are loaded after the reader is disposed, so each query's connection is closed
            // before the next one opens, at the cost of one more query per course.
            foreach (var course in courses)
            {
                course.CourseTimesList = GetCourseTimesList(course.CourseID);
            }
            return courses;
        }

        public static List<Course> GetProfessorSchedule(int professorID)
        {
            // 0 fills the join's student placeholder, so ScheduleID reflects student 0's choices;
            // the professor's ID fills the WHERE.
            return GetCourses("WHERE c.ProfessorID = ?", 0, professorID);
        }

        public static List<Course> GetProfessorCourseList(int professorID)
        {
            // Gives the same list as GetProfessorSchedule.
            return GetProfessorSchedule(professorID);
        }

        //The courses that the student has not chosen yet
        public static List<Course> GetSelectableCourses(int studentID)
        {
            // The LEFT JOIN keeps courses with no Schedule row for this student, and IS NULL keeps
            // only those.
            return GetCourses("WHERE s.ScheduleID IS NULL", studentID);
        }

        public static List<Course> GetSelectedCourses(int studentID)
        {
            // Only courses with a Schedule row for this student pass, each carrying that row's
            // ScheduleID.
            return GetCourses("WHERE s.ScheduleID IS NOT NULL", studentID);
        }

        public static List<CourseTime> GetCourseTimesList(int courseID)
        {
            var times = new List<CourseTime>();
            using (var reader = Tools.Query(
                "SELECT CourseTimeID, Weekday, StartTime FROM CourseTime WHERE CourseID = ? ORDER BY CourseTimeID", courseID))
            {
                while (reader.Read())
                {
                    // Weekday and StartTime are read as strings from columns 1 and 2; the ID from
                    // column 0 is set after the constructor runs.
                    times.Add(new CourseTime(reader.GetString(1), reader.GetString(2)) { CourseTimeID = reader.GetInt32(0) });
                }
            }
            return times;
        }

        //Returns the new ScheduleID
        public static int SelectCourse(int studentID, int courseID)
        {
            // Both statements run on one connection, which LAST_INSERT_ID needs because MySQL
            // keeps that value per connection.
            return Convert.ToInt32(Tools.Scalar(
                "INSERT INTO Schedule (StudentID, CourseID) VALUES (?, ?); SELECT LAST_INSERT_ID()", studentID, courseID));
        }

        //Only the student's own choice is dropped
        public static bool DropCourse(int studentID, int scheduleID)
        {
            // Matching StudentID too means another student's ScheduleID deletes nothing and
            // returns false.
            return Tools.Execute("DELETE FROM Schedule WHERE ScheduleID = ? AND StudentID = ?", scheduleID, studentID) > 0;
        }

        public static void AddNewCourse(Course course)
        {
            // The new ID is written into course before SaveCourseTimes, which stores the times
            // under it.
            course.CourseID = Convert.ToInt32(Tools.Scalar(
                "INSERT INTO Course (CourseCode, Title, Grade, Term, ProfessorID, Credits) VALUES (?, ?, ?, ?, ?, ?); SELECT LAST_INSERT_ID()",
                course.CourseCode, course.Title, course.Grade, course.Term, course.ProfessorID, course.Credits));
            SaveCourseTimes(course);
        }

        public static bool UpdateCourse(Course course)
        {
            var updated = Tools.Execute(
                "UPDATE Course SET CourseCode = ?, Title = ?, Grade = ?, Term = ?, ProfessorID = ?, Credits = ? WHERE CourseID = ?",
                course.CourseCode, course.Title, course.Grade, course.Term, course.ProfessorID, course.Credits, course.CourseID) > 0;
            // Times are replaced only when the UPDATE reports a row, so an unknown CourseID
            // changes neither the course nor its times.
            if (updated)
            {
                SaveCourseTimes(course);
            }
            return updated;
        }

        //Replaces the stored times of the course with its CourseTimesList
        private static void SaveCourseTimes(Course course)
        {
            // Null keeps the stored times; an empty list passes this check and ends with every
            // time deleted.
            if (course.CourseTimesList == null)
            {
                return;
            }
            // The DELETE and each INSERT run one after another, each on its own connection.
            Tools.Execute("DELETE FROM CourseTime WHERE CourseID = ?", course.CourseID);
            foreach (var time in course.CourseTimesList)
            {
                Tools.Execute("INSERT INTO CourseTime (CourseID, Weekday, StartTime) VALUES (?, ?, ?)",
                    course.CourseID, time.Weekday, time.StartTime);
            }
        }

        //Its times and the students' choices of it go with it
        public static bool DeleteCourse(string courseID)
        {
            // The count of deleted rows tells whether a course with that ID existed.
            return Tools.Execute("DELETE FROM Course WHERE CourseID = ?", courseID) > 0;
        }

        public static List<GradingListEntry> GetProfessorGradingList(int courseID)
        {
            var students = new List<GradingListEntry>();
            // Each Schedule row of the course is one student on the list, in ScheduleID order.
            using (var reader = Tools.Query(
                "SELECT s.ScheduleID, p.Name, s.Score FROM Schedule s JOIN Person p ON p.PersonID = s.StudentID " +
                "WHERE s.CourseID = ? ORDER BY s.ScheduleID", courseID))
            {
                while (reader.Read())
                {
                    // A NULL Score arrives as DBNull, whose ToString gives an empty string; a
                    // stored 90 gives "90".
                    students.Add(new GradingListEntry
                    {
                        ScheduleID = reader.GetInt32(0),
                        StudentName = reader.GetString(1),
                        Score = reader[2].ToString()
                    });
                }
            }
            return students;
        }
    }

    public class CourseTime
    {
        public int CourseTimeID { get; set; }
        //Mon, Tue, ...
        public string Weekday { get; set; }
        //9:00, 10:40, 13:00 or 14:40
        public string StartTime { get; set; }

        public CourseTime(string weekday, string startTime)
        {
            Weekday = weekday;
            StartTime = startTime;
        }
    }

    public class CourseList
    {
        public List<Course> Courses { get; private set; }

        public CourseList()
        {
            // An empty where lists every course; 0 fills the student placeholder, so ScheduleID is
            // that of student 0.
            Courses = Course.GetCourses("", 0);
        }
    }

    //A student of a course, on the professor's grading list; Score is empty while not recorded
    public class GradingListEntry
    {
        public int ScheduleID { get; set; }
        public string StudentName { get; set; }
        public string Score { get; set; }
    }
}
