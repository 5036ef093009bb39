/*
 * Looks up people by username and reads or changes their Person rows: the password check, profile,
 * picture, names, a student's average score and the list of professors. The constructor fixes ID
 * and Role once, and every later method queries by that ID. A username that isn't found leaves ID
 * 0, which PersonCGIPage treats as not logged in.
 */
using System;
using System.Collections.Generic;

namespace StudentCenter
{
    //Role: 1 student, 2 professor, 3 admin
    public class Person
    {
        public int ID { get; private set; }
        public int Role { get; private set; }

        //ID stays 0 when no one has this username
        public Person(string username)
        {
            using (var reader = Tools.Query("SELECT PersonID, Role FROM Person WHERE Username = ?", username))
            {
                if (reader.Read())
                {
                    ID = reader.GetInt32(0);
                    Role = reader.GetInt32(1);
                }
            }
        }

        public bool Login(string password)
        {
            // MySQL hashes the given password with SHA2 at 256 bits and compares the hex result
            // with the stored Password, so that column must hold the hash, not the password.
            return Convert.ToInt32(Tools.Scalar(
                "SELECT COUNT(*) FROM Person WHERE PersonID = ? AND Password = SHA2(?, 256)", ID, password)) > 0;
        }

        public PersonProfile GetProfile()
        {
            // IFNULL gives a length of 0 when no picture is stored.
            using (var reader = Tools.Query(
                "SELECT EmailAddress, AboutMe, IFNULL(LENGTH(ProfilePic), 0) FROM Person WHERE PersonID = ?", ID))
            {
                // The person's row must exist: Read's result is not checked, and the column reads
                // that follow need a row.
                reader.Read();
                // as string turns a NULL column, read as DBNull, into null.
                return new PersonProfile
                {
                    EmailAddress = reader[0] as string,
                    AboutMe = reader[1] as string,
                    ProfilePicLen = Convert.ToInt32(reader[2])
                };
            }
        }

        //null when no picture is stored
        public byte[] GetProfilePic()
        {
            // A NULL column gives DBNull and a missing row gives null; as turns both into null.
            return Tools.Scalar("SELECT ProfilePic FROM Person WHERE PersonID = ?", ID) as byte[];
        }

        //A null picture keeps the stored one
        public bool UpdateProfile(string preferredName, string emailAddress, string aboutMe, byte[] profilePic)
        {
            return Tools.Execute(
                "UPDATE Person SET PreferredName = ?, EmailAddress = ?, AboutMe = ?, ProfilePic = IFNULL(?, ProfilePic) WHERE PersonID = ?",
                preferredName, emailAddress, aboutMe, profilePic, ID) > 0;
        }
    }

    public class PersonProfile
    {
        public string EmailAddress { get; set; }
        public string AboutMe { get; set; }
        public int ProfilePicLen { get; set; }
    }

    public class Names
    {
        public string Name { get; private set; }
        public string PreferredName { get; private set; }

        public Names(Person person)
        {
            using (var reader = Tools.Query("SELECT Name, PreferredName FROM Person WHERE PersonID = ?", person.ID))
            {
                // As in GetProfile, the row must exist, and NULL names become null.
                reader.Read();
                Name = reader[0] as string;
                PreferredName = reader[1] as string;
            }
        }
    }

    public class Student : Person
    {
        public Student(string username) : base(username)
        {
        }

        //The average of the student's recorded scores
        public double GetGrade()
        {
            // AVG skips NULL scores, so unrecorded ones don't lower it, and IFNULL gives 0 when
            // none is recorded; scores 80, 90 and NULL give 85.
            return Convert.ToDouble(Tools.Scalar("SELECT IFNULL(AVG(Score), 0) FROM Schedule WHERE StudentID = ?", ID));
        }
    }

    public class Teacher
    {
        public int ProfessorID { get; set; }
        public string ProfessorName { get; set; }

        public static List<Teacher> GetProfessorList()
        {
            var professors = new List<Teacher>();
            // Role 2 is professor.
            using (var reader = Tools.Query("SELECT PersonID, Name FROM Person WHERE Role = 2 ORDER BY PersonID"))
            {
                while (reader.Read())
                {
                    professors.Add(new Teacher { ProfessorID = reader.GetInt32(0), ProfessorName = reader.GetString(1) });
                }
            }
            return professors;
        }
    }
}
