/*
 * Handles the posted login form. Person.Login checks the password; on success the page writes
 * identity cookies and redirects to the home page for the account's role. On failure it sets
 * LoginStatus to -1 and redirects to Login.html. Each cookie is added before
 * Response.Redirect(..., true), because that call ends the request and nothing after it runs.
 */
using System;
using System.Web;
using StudentCenter;

public partial class Login : CGIPage
{
    protected override void OnLoad(EventArgs e)
    {

        // The base page's load logic runs before the form is read.
        base.OnLoad(e);

        string Username = Request.Form["Username"];
        string LoginPass = Request.Form["LoginPass"];
        // RememberPass is compared only with the exact string "true". Any other value, or a
        // missing field, skips the LoginPass cookie.
        string RememberPass = Request.Form["RememberPass"];

        Person login_account = new Person(Username);

        HttpCookie newCookieUsername;
        HttpCookie newCookieID;
        HttpCookie newCookieLoginStatus;
        HttpCookie newNamesCookie;
        HttpCookie newCookieLoginPass;        

        //Authenticate username and password
        if (login_account.Login(LoginPass))
        {
            newCookieUsername = new HttpCookie("Username", Username);
            newCookieUsername.Expires = DateTime.Now.AddYears(2);
            Response.Cookies.Add(newCookieUsername);

            //Set ID
            newCookieID = new HttpCookie("ID", login_account.ID.ToString());
            newCookieID.Expires = DateTime.Now.AddYears(2);
            Response.Cookies.Add(newCookieID);

            //Set LoginStatus
            newCookieLoginStatus = new HttpCookie("LoginStatus", "1");
            // LoginStatus and Role get no Expires, so they are session cookies that go when the
            // browser closes, while Username, ID, Name and PreferredName last two years.
            Response.Cookies.Add(newCookieLoginStatus);

            //Set Role
            var newCookieRole = new HttpCookie("Role", login_account.Role.ToString());            
            Response.Cookies.Add(newCookieRole);

            //Set Name structure
            Names name = new Names(login_account);

            //Set Name
            newNamesCookie = new HttpCookie("Name", name.Name);
            newNamesCookie.Expires = DateTime.Now.AddYears(2);
            Response.Cookies.Add(newNamesCookie);

            //Set PreferredName
            newNamesCookie = new HttpCookie("PreferredName", name.PreferredName);
            newNamesCookie.Expires = DateTime.Now.AddYears(2);
            Response.Cookies.Add(newNamesCookie);

            //Set auto-login
            if (RememberPass == "true")
            {
                // The LoginPass cookie is written only when RememberPass is exactly "true".
                newCookieLoginPass = new HttpCookie("LoginPass", LoginPass);
                newCookieLoginPass.Expires = DateTime.Now.AddYears(2);
                Response.Cookies.Add(newCookieLoginPass);
            }

            //Redirect to the correct dashboard
            switch (login_account.Role)
            {
                // Role 1 goes to the student page, 2 to the professor page and 3 to the admin
                // page. Any other role matches no case, so no redirect happens and the cookies
                // above stay set.
                case 1:
                    Response.Redirect("../Student/StudentHome.html", true);
                    break;
                case 2:
                    Response.Redirect("../Professor/ProfessorHome.html", true);
                    break;
                case 3:
                    Response.Redirect("../Admin/AdminHome.html", true);
                    break;
                default:
                    break;
            }
        }
        else
        {
            // Unlike the session LoginStatus of "1" set on success, the failure value -1 is stored
            // for two years.
            HttpCookie newCookieLoginError = new HttpCookie("LoginStatus", "-1");
            newCookieLoginError.Expires = DateTime.Now.AddYears(2);
            Response.Cookies.Add(newCookieLoginError);
            Response.Redirect("../Login.html", true);
        }
    }
}
