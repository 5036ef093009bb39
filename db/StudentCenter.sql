-- Student Center's tables with a few sample rows; loading it drops what was there
DROP TABLE IF EXISTS News, CourseTime, Schedule, Course, Person;

-- Role: 1 student, 2 professor, 3 admin; Password: SHA2(password, 256)
CREATE TABLE Person (
    PersonID INT AUTO_INCREMENT PRIMARY KEY,
    Username VARCHAR(50) NOT NULL UNIQUE,
    Password CHAR(64) NOT NULL,
    Role INT NOT NULL,
    Name VARCHAR(100) NOT NULL,
    PreferredName VARCHAR(100),
    EmailAddress VARCHAR(100),
    AboutMe TEXT,
    ProfilePic MEDIUMBLOB
);

CREATE TABLE Course (
    CourseID INT AUTO_INCREMENT PRIMARY KEY,
    CourseCode VARCHAR(20) NOT NULL,
    Title VARCHAR(100) NOT NULL,
    Grade INT NOT NULL,
    Term VARCHAR(20) NOT NULL,
    ProfessorID INT NOT NULL REFERENCES Person (PersonID),
    Credits DOUBLE NOT NULL
);

-- Weekday: Mon, Tue, ...; StartTime: 9:00, 10:40, 13:00 or 14:40
CREATE TABLE CourseTime (
    CourseTimeID INT AUTO_INCREMENT PRIMARY KEY,
    CourseID INT NOT NULL REFERENCES Course (CourseID) ON DELETE CASCADE,
    Weekday CHAR(3) NOT NULL,
    StartTime VARCHAR(5) NOT NULL
);

-- A student's choice of a course, with the score once recorded
CREATE TABLE Schedule (
    ScheduleID INT AUTO_INCREMENT PRIMARY KEY,
    StudentID INT NOT NULL REFERENCES Person (PersonID),
    CourseID INT NOT NULL REFERENCES Course (CourseID) ON DELETE CASCADE,
    Score INT,
    UNIQUE (StudentID, CourseID)
);

CREATE TABLE News (
    NewsID INT AUTO_INCREMENT PRIMARY KEY,
    NewsTitle VARCHAR(200) NOT NULL,
    NewsContent TEXT NOT NULL,
    PostDateTime DATETIME NOT NULL
);

INSERT INTO Person (Username, Password, Role, Name, PreferredName, EmailAddress, AboutMe) VALUES
    ('admin', SHA2('admin123', 256), 3, 'Alan Admin', 'Alan', 'admin@school.example', ''),
    ('prof', SHA2('prof123', 256), 2, 'Paula O''Neil', 'Paula', 'prof@school.example', 'Teaches mathematics.'),
    ('alice', SHA2('alice123', 256), 1, 'Alice Archer', 'Alice', 'alice@school.example', 'Likes algebra.'),
    ('bob', SHA2('bob123', 256), 1, 'Bob O''Brien', 'Bob', 'bob@school.example', '');

INSERT INTO Course (CourseCode, Title, Grade, Term, ProfessorID, Credits) VALUES
    ('MATH101', 'Algebra', 10, 'Fall', 2, 3),
    ('MATH102', 'Euclid''s Geometry', 10, 'Fall', 2, 3),
    ('PHYS101', 'Mechanics', 11, 'Spring', 2, 4.5);

INSERT INTO CourseTime (CourseID, Weekday, StartTime) VALUES
    (1, 'Mon', '9:00'), (1, 'Wed', '13:00'), (2, 'Tue', '10:40'), (3, 'Thu', '14:40');

INSERT INTO Schedule (StudentID, CourseID, Score) VALUES (3, 1, 90), (3, 2, 80), (4, 1, NULL);

INSERT INTO News (NewsTitle, NewsContent, PostDateTime) VALUES
    ('Welcome', 'The new term begins on Monday.', '2026-09-01 08:00:00'),
    ('Library hours', 'The library is open until 20:00.', '2026-09-15 09:30:00'),
    ('Exams', 'The exam timetable is out.', '2026-11-20 10:00:00');
