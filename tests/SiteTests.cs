/*
 * Logs in over HTTP as each role and checks the pages' answers, redirects and cookies against
 * known seed rows. User keeps its own cookies and doesn't follow redirects, so tests can read the
 * Location header and the cookies the pages set. Some tests add or change data (news, a profile, a
 * course), and the tests that count news read their totals from the site instead of fixing them.
 * Number pulls an integer out of an answer so later requests can use IDs the site created.
 */
using System.Net;
using System.Text.RegularExpressions;
using Xunit;

//Drives the site that "bash site.sh test" serves on a freshly loaded schema, as a browser would
public class SiteTests
{
    /// <summary>
    /// SITE_URL overrides the default address; its trailing slash lets the relative paths below be
    /// added to it.
    /// </summary>
    static readonly Uri Site = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8081/");

    class User
    {
        readonly CookieContainer cookies = new CookieContainer();
        public readonly HttpClient Http;

        public User(string username = null, string password = null)
        {
            // AllowAutoRedirect is off so each redirect comes back unfollowed and its Location can
            // be checked.
            Http = new HttpClient(new HttpClientHandler { CookieContainer = cookies, AllowAutoRedirect = false })
            {
                BaseAddress = Site, Timeout = TimeSpan.FromMinutes(1)
            };
            if (username != null)
            {
                // Logging in at creation stores the login cookies, which go with every later
                // request.
                Post("src/Default.aspx", "Username", username, "LoginPass", password, "RememberPass", "true");
            }
        }

        public HttpResponseMessage Send(string path, HttpContent content = null) =>
            (content == null ? Http.GetAsync(path) : Http.PostAsync(path, content)).Result;

        public string Get(string path) => Send(path).Content.ReadAsStringAsync().Result;

        public HttpResponseMessage Post(string path, params string[] fields)
        {
            var form = new Dictionary<string, string>();
            // fields alternate name and value; a repeated name keeps its last value, and an odd
            // count throws when fields[i + 1] is read.
            for (int i = 0; i < fields.Length; i += 2)
            {
                form[fields[i]] = fields[i + 1];
            }
            return Send(path, new FormUrlEncodedContent(form));
        }

        public string Cookie(string name) => cookies.GetCookies(Site)[name]?.Value;
    }

    static string Location(HttpResponseMessage response) => response.Headers.Location?.ToString();

    /// <summary>
    /// Takes the first digits after name, a colon, any spaces and an optional quote, so 'NewsID:
    /// "2"' gives 2; no match gives an empty group and int.Parse throws.
    /// </summary>
    static int Number(string text, string name) => int.Parse(Regex.Match(text, name + @":\s*""?(\d+)").Groups[1].Value);

    [Theory]
    [InlineData("alice", "alice123", "1", "/Student/StudentHome.html")]
    [InlineData("prof", "prof123", "2", "/Professor/ProfessorHome.html")]
    [InlineData("admin", "admin123", "3", "/Admin/AdminHome.html")]
    public void LoginSetsCookiesAndSendsEachRoleHome(string username, string password, string role, string home)
    {
        var user = new User();
        // The Role cookie and home page follow Person's roles 1, 2 and 3.
        var response = user.Post("src/Default.aspx", "Username", username, "LoginPass", password, "RememberPass", "true");
        Assert.Equal(home, Location(response));
        Assert.Equal("1", user.Cookie("LoginStatus"));
        Assert.Equal(role, user.Cookie("Role"));
        Assert.Equal(username, user.Cookie("Username"));
        Assert.Equal(password, user.Cookie("LoginPass"));
        Assert.NotEmpty(user.Cookie("Name"));
        Assert.NotEmpty(user.Cookie("PreferredName"));
    }

    [Theory]
    [InlineData("alice", "wrong")]
    [InlineData("alice", "")]
    public void WrongOrEmptyPasswordFailsLogin(string username, string password)
    {
        var user = new User();
        var response = user.Post("src/Default.aspx", "Username", username, "LoginPass", password);
        Assert.Equal("/Login.html", Location(response));
        // -1 marks a failed login, and no ID cookie is set.
        Assert.Equal("-1", user.Cookie("LoginStatus"));
        Assert.Null(user.Cookie("ID"));
    }

    [Fact]
    public void PagesSendWhoIsNotLoggedInOrNotInTheirRoleToLogin()
    {
        var nobody = new User();
        var student = new User("alice", "alice123");
        var professor = new User("prof", "prof123");
        Assert.Equal("/Login.html", Location(nobody.Send("src/PersonPublic.aspx")));
        Assert.Equal("/Login.html", Location(nobody.Send("src/GetGrade.aspx")));
        // Each page is for one role (sGrade for professors, StudentSchedule for students,
        // modify_courses for admins), so a logged-in user of another role is sent away as well.
        Assert.Equal("/Login.html", Location(student.Send("src/sGrade.aspx?Type=LoadCourseList&ID=2")));
        Assert.Equal("/Login.html", Location(professor.Send("src/StudentSchedule.aspx?Type=GetSelectedCourses&ID=3")));
        Assert.Equal("/Login.html", Location(nobody.Post("src/NewsUploader.aspx", "NewsTitle", "Anyone's", "NewsContent", "Body")));
        Assert.Equal("/Login.html", Location(professor.Send("src/modify_courses.aspx?Type=DeleteCourse&CourseID=3")));
    }

    [Fact]
    public void PublicPersonPageAnswersEmptyWhenLoggedIn()
    {
        // Any logged-in role passes, and the page writes nothing.
        var response = new User("bob", "bob123").Send("src/PersonPublic.aspx");
        Assert.Equal(HttpStatusCode.OK, response.StatusCode);
        Assert.Equal("", response.Content.ReadAsStringAsync().Result);
    }

    [Fact]
    public void PostedNewsComesFirstWithItsTitleEncoded()
    {
        var admin = new User("admin", "admin123");
        var response = admin.Post("src/NewsUploader.aspx", "NewsTitle", "Say \"hi\" 'now'", "NewsContent", "Body");
        Assert.Equal("/NewsUploader.html", Location(response));
        Assert.Equal("1", admin.Cookie("NewsPostStatus"));
        // A bottom of int.MaxValue with one news item per page gives the newest item.
        var newest = admin.Get("src/News.aspx?Next=1&PageSize=1&BottomNewsID=2147483647&TopNewsID=0");
        Assert.Contains("NewsTitle: \"Say \\\"hi\\\" \\u0027now\\u0027\", NewsContent: \"Body\"", newest);
        Assert.Contains(DateTime.Now.Year.ToString(), newest);
    }

    [Fact]
    public void NewsWithoutTitleIsNotStored()
    {
        var admin = new User("admin", "admin123");
        admin.Post("src/NewsUploader.aspx", "NewsContent", "Body");
        Assert.Equal("-1", admin.Cookie("NewsPostStatus"));
    }

    [Fact]
    public void NewsPagingCountsPagesBetweenTheOldestAndNewest()
    {
        var user = new User();
        // Without LastReadNewsID every news item counts, so this is the total.
        var count = Number(user.Get("src/InitializeNewsCount.aspx"), "UnreadNewsCount");
        var newest = user.Get("src/News.aspx?Next=1&PageSize=1&BottomNewsID=2147483647&TopNewsID=0");
        var paging = user.Get("src/NewsUploadStatus.aspx?PageSize=2");
        Assert.Equal(Number(newest, "NewsID"), Number(paging, "MaxNewsID"));
        // The seed's first item has ID 1; items posted by other tests only raise MaxNewsID and the
        // count.
        Assert.Equal(1, Number(paging, "MinNewsID"));
        // Pages of 2 round up, so 5 items give 3 pages.
        Assert.Equal((count + 1) / 2, Number(paging, "TotalPage"));
    }

    [Fact]
    public void NewsPageHasTheNewsJustOlderThanItsBottomNewestFirst()
    {
        var page = new User().Get("src/News.aspx?Next=1&PageSize=2&BottomNewsID=3&TopNewsID=0");
        // IDs below 3, newest first: 2 then 1.
        Assert.Matches(@"^\[\{NewsID:  ""2"", NewsTitle: ""Library hours"".*\},\{NewsID:  ""1"", .*\}\]$", page);
    }

    [Fact]
    public void NewsPagesGoBackNewestFirstAndStopAtTheEnds()
    {
        var user = new User();
        // Going back from top 1 gives the two just above it, 3 and 2; nothing lies below 1 or
        // above int.MaxValue, so both ends answer an empty array.
        Assert.Matches(@"^\[\{NewsID:  ""3"".*\},\{NewsID:  ""2"".*\}\]$", user.Get("src/News.aspx?Next=0&PageSize=2&BottomNewsID=0&TopNewsID=1"));
        Assert.Equal("[]", user.Get("src/News.aspx?Next=1&PageSize=2&BottomNewsID=1&TopNewsID=0"));
        Assert.Equal("[]", user.Get("src/News.aspx?Next=0&PageSize=2&BottomNewsID=0&TopNewsID=2147483647"));
    }

    [Fact]
    public void UnreadNewsCountsTheNewsAfterTheLastRead()
    {
        var user = new User();
        var all = Number(user.Get("src/InitializeNewsCount.aspx"), "UnreadNewsCount");
        Assert.True(all >= 3);
        // Items 1 and 2 count as read, leaving all but two.
        Assert.Equal(all - 2, Number(user.Get("src/InitializeNewsCount.aspx?LastReadNewsID=2"), "UnreadNewsCount"));
    }

    [Fact]
    public void ProfileIsReadAndWithoutPictureSendsTheDefault()
    {
        var bob = new User("bob", "bob123");
        // Bob has no picture, so ProfilePicLen is 0 and the picture request redirects to the
        // default.
        Assert.Equal("{EmailAddress: \"bob@school.example\", AboutMe: \"\", ProfilePicLen: 0}", bob.Get("src/Profile.aspx?Type=GetProfile"));
        Assert.Equal("/DefaultProfilePic.jpeg", Location(bob.Send("src/Profile.aspx?Type=GetProfilePic")));
    }

    [Fact]
    public void ProfileUpdateStoresThePictureAndAnUpdateWithoutFileKeepsIt()
    {
        var admin = new User("admin", "admin123");
        var home = new Uri(Site, "Admin/AdminHome.html");
        // The update redirects back to the Referer, here the admin home.
        admin.Http.DefaultRequestHeaders.Referrer = home;
        var picture = new byte[] { 0xFF, 0xD8, 0, 1, 2, 0xFF, 0xD9 };
        // The second pass sends an empty file, which must keep the picture from the first pass.
        foreach (var file in new[] { picture, new byte[0] })
        {
            var form = new MultipartFormDataContent
            {
                { new StringContent("Al"), "PreferredName" },
                { new StringContent("al@school.example"), "EmailAddress" },
                { new StringContent("Runs the site"), "AboutMe" },
                { new ByteArrayContent(file), "Picture", "pic.jpeg" }
            };
            Assert.Equal(home, admin.Send("src/Profile.aspx?Type=UpdateProfile", form).Headers.Location);
            Assert.Equal("Al", admin.Cookie("PreferredName"));
            // ProfilePicLen is the 7 bytes of picture on both passes.
            Assert.Equal("{EmailAddress: \"al@school.example\", AboutMe: \"Runs the site\", ProfilePicLen: 7}",
                admin.Get("src/Profile.aspx?Type=GetProfile"));
            Assert.Equal(picture, admin.Send("src/Profile.aspx?Type=GetProfilePic").Content.ReadAsByteArrayAsync().Result);
        }
    }

    [Fact]
    public void StudentGradeIsTheAverageOfTheRecordedScores()
    {
        // 85 is the average of Alice's recorded scores, shown as a percent.
        Assert.Equal("{Grade:\"85%\"}", new User("alice", "alice123").Get("src/GetGrade.aspx"));
    }

    [Fact]
    public void StudentChoosesAndDropsACourse()
    {
        var bob = new User("bob", "bob123");
        // Course 2 is listed as selectable, with its times, before Bob chooses it.
        Assert.Contains("[2,'MATH102','Euclid\\u0027s Geometry',2,'Paula O\\u0027Neil',3, ['Tue2']]", bob.Get("src/StudentSchedule.aspx?Type=GetSelectableCourses&ID=4"));
        var chosen = bob.Get("src/StudentSchedule.aspx?Type=SelectCourse&ID=4&CourseID=2");
        var scheduleID = Number(chosen, "ScheduleID");
        // The answer carries the new ScheduleID and the course's times.
        Assert.Equal("{ScheduleID:" + scheduleID + ", CourseTimesList:['Tue2']}", chosen);
        Assert.DoesNotContain("'MATH102'", bob.Get("src/StudentSchedule.aspx?Type=GetSelectableCourses&ID=4"));
        // On the selected list the ScheduleID sits between the credits and the times.
        Assert.Contains("[2,'MATH102','Euclid\\u0027s Geometry',2,'Paula O\\u0027Neil',3," + scheduleID + ",['Tue2']]", bob.Get("src/StudentSchedule.aspx?Type=GetSelectedCourses&ID=4"));
        Assert.Equal("{Success:1}", bob.Get("src/StudentSchedule.aspx?Type=DropCourse&ID=4&ScheduleID=" + scheduleID));
        Assert.DoesNotContain("'MATH102'", bob.Get("src/StudentSchedule.aspx?Type=GetSelectedCourses&ID=4"));
    }

    [Fact]
    public void StudentCannotDropAnotherStudentsCourse()
    {
        var alice = new User("alice", "alice123");
        // ScheduleID 3 is Bob's choice of course 1, so Alice's drop fails, and the grading list
        // shows the choice is still there.
        Assert.Equal("{Fail:1}", alice.Get("src/StudentSchedule.aspx?Type=DropCourse&ID=3&ScheduleID=3"));
        Assert.Contains("StudentName:'Bob O\\u0027Brien'", new User("prof", "prof123").Get("src/sGrade.aspx?Type=LoadGradingList&CourseID=1"));
    }

    [Fact]
    public void ProfessorSeesTheTimetable()
    {
        // Professor 2's courses come in CourseID order, each with its times.
        Assert.StartsWith("[['MATH101','Algebra',10,3,['Mon1','Wed3']],['MATH102','Euclid\\u0027s Geometry',10,3,['Tue2']],",
            new User("prof", "prof123").Get("src/ProfessorSchedule.aspx?ID=2"));
    }

    [Fact]
    public void ProfessorLoadsCourseAndGradingLists()
    {
        var professor = new User("prof", "prof123");
        Assert.StartsWith("[{CourseTitle:'Algebra', CourseCode:'MATH101', CourseID:1},{CourseTitle:'Euclid\\u0027s Geometry', CourseCode:'MATH102', CourseID:2},",
            professor.Get("src/sGrade.aspx?Type=LoadCourseList&ID=2"));
        // Alice's score of 90 is recorded; Bob's is NULL and reads as empty.
        Assert.Equal("[{ScheduleID:'1', StudentName:'Alice Archer', Score:'90'},{ScheduleID:'3', StudentName:'Bob O\\u0027Brien', Score:''}]",
            professor.Get("src/sGrade.aspx?Type=LoadGradingList&CourseID=1"));
    }

    [Fact]
    public void AdminAddsChangesAndDeletesACourseWithItsTimes()
    {
        var admin = new User("admin", "admin123");
        var page = "src/modify_courses.aspx?Type=";
        Assert.Equal("[[2,'Paula O\\u0027Neil']]", admin.Get(page + "GetProfessorList"));
        var added = admin.Post(page + "AddNewCourse", "Code", "CS101", "Title", "Programming", "Grade", "12",
            "Term", "Fall", "ProfessorID", "2", "Credits", "3.5", "TimeTable", "Mon1,Wed3,Fri4").Content.ReadAsStringAsync().Result;
        var courseID = Number(added, "CourseID");
        Assert.Equal("{Success:1, CourseID:" + courseID + "}", added);
        Assert.Matches(@"^\[\{CourseTimeID:\d+, Time:'Mon1'\},\{CourseTimeID:\d+, Time:'Wed3'\},\{CourseTimeID:\d+, Time:'Fri4'\}\]$",
            admin.Get(page + "GetCourseTimes&CourseID=" + courseID));
        Assert.Equal("{Success:1}", admin.Post(page + "UpdateCourse", "CourseID", courseID.ToString(), "Code", "CS102", "Title", "Programming II",
            "Grade", "11", "Term", "Spring '27", "ProfessorID", "2", "Credits", "4", "TimeTable", "Tue2").Content.ReadAsStringAsync().Result);
        Assert.Contains("{CourseID:" + courseID + ", Code:'CS102', Title:'Programming II', Grade:11, Term:'Spring \\u002727', ProfessorID:2, ProfessorName:'Paula O\\u0027Neil', Credits:4}",
            admin.Get(page + "GetCourseList"));
        Assert.Matches(@"^\[\{CourseTimeID:\d+, Time:'Tue2'\}\]$", admin.Get(page + "GetCourseTimes&CourseID=" + courseID));
        // Bob chooses the course, so the delete also has a Schedule row to take with it.
        new User("bob", "bob123").Get("src/StudentSchedule.aspx?Type=SelectCourse&ID=4&CourseID=" + courseID);
        Assert.Equal("{Success:1}", admin.Get(page + "DeleteCourse&CourseID=" + courseID));
        Assert.DoesNotContain("CourseID:" + courseID + ",", admin.Get(page + "GetCourseList"));
        // After the delete no times remain and the page answers {}.
        Assert.Equal("{}", admin.Get(page + "GetCourseTimes&CourseID=" + courseID));
    }
}
