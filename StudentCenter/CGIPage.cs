using System;
using System.Web.UI;

namespace StudentCenter
{
    //A page that answers a browser's request with data instead of markup
    public class CGIPage : Page
    {
        //Logs the error and returns the JavaScript object that the page answers instead of its data
        public string logError(Exception ex)
        {
            log(ex.ToString());
            return string.Format("{{Error:\"{0}\"}}", Tools.Web.EncodeStringForJavaScript(ex.Message));
        }

        public void log(string message)
        {
            Console.Error.WriteLine("{0} {1}: {2}", DateTime.Now, Request.Path, message);
        }
    }

    //A page for the person logged in by Login's cookies; anyone else is sent to the login page
    public class PersonCGIPage : CGIPage
    {
        protected Person p;
        private int role;

        public PersonCGIPage() : this(0)
        {
        }

        protected PersonCGIPage(int role)
        {
            this.role = role;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            var loginStatus = Request.Cookies["LoginStatus"];
            var username = Request.Cookies["Username"];
            if (loginStatus != null && loginStatus.Value == "1" && username != null)
            {
                p = NewPerson(username.Value);
            }
            if (p == null || p.ID == 0 || (role != 0 && p.Role != role))
            {
                Response.Redirect("../Login.html", true);
            }
        }

        protected virtual Person NewPerson(string username)
        {
            return new Person(username);
        }
    }

    public class StudentCGIPage : PersonCGIPage
    {
        protected Student s;

        public StudentCGIPage() : base(1)
        {
        }

        protected override Person NewPerson(string username)
        {
            return s = new Student(username);
        }
    }

    public class ProfessorCGIPage : PersonCGIPage
    {
        public ProfessorCGIPage() : base(2)
        {
        }
    }

    public class AdminCGIPage : PersonCGIPage
    {
        public AdminCGIPage() : base(3)
        {
        }
    }
}
