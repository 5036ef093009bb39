/*
 * Stores news items and reads them back for the news pages: a page of items on either side of a
 * known ID, the ID range with the page count, and how many items lie above a last-read ID. Each
 * reading class runs its query in its constructor and keeps only the result. Paging goes by
 * NewsID, so newer items are those with larger IDs.
 */
using System;
using System.Collections.Generic;
using MySqlConnector;

namespace StudentCenter
{
    public class News
    {
        public int NewsID { get; set; }
        public string NewsTitle { get; set; }
        public string NewsContent { get; set; }
        public DateTime PostDateTime { get; set; }

        public News(string newsTitle, string newsContent)
        {
            NewsTitle = newsTitle;
            NewsContent = newsContent;
        }

        //Stores the news with the time of its post; false when it is not stored
        public bool UploadNews()
        {
            try
            {
                // The time is set before the insert, so it stays set even when the insert fails
                // and false is returned.
                PostDateTime = DateTime.Now;
                NewsID = Convert.ToInt32(Tools.Scalar(
                    "INSERT INTO News (NewsTitle, NewsContent, PostDateTime) VALUES (?, ?, ?); SELECT LAST_INSERT_ID()",
                    NewsTitle, NewsContent, PostDateTime));
                return true;
            }
            catch (MySqlException)
            {
                return false;
            }
        }
    }

    //The pageSize news just older than bottomNewsID (next) or just newer than topNewsID, newest first
    public class NewsPage
    {
        public List<News> NewsList { get; private set; }

        public NewsPage(bool next, int pageSize, int bottomNewsID, int topNewsID)
        {
            NewsList = new List<News>();
            // Going back, the inner query takes the pageSize IDs just above topNewsID in rising
            // order and the outer one reverses them; with IDs 1 to 5, top 1 and size 2 it gives 3,
            // 2 rather than 5, 4.
            var sql = next
                ? "SELECT * FROM News WHERE NewsID < ? ORDER BY NewsID DESC LIMIT ?"
                : "SELECT * FROM (SELECT * FROM News WHERE NewsID > ? ORDER BY NewsID LIMIT ?) n ORDER BY NewsID DESC";
            using (var reader = Tools.Query(sql, next ? bottomNewsID : topNewsID, pageSize))
            {
                while (reader.Read())
                {
                    // SELECT * is read by position, so the columns must come as NewsID, NewsTitle,
                    // NewsContent, PostDateTime.
                    NewsList.Add(new News(reader.GetString(1), reader.GetString(2))
                    {
                        NewsID = reader.GetInt32(0),
                        PostDateTime = reader.GetDateTime(3)
                    });
                }
            }
        }
    }

    public class NewsPaging
    {
        public int MaxNewsID { get; private set; }
        public int MinNewsID { get; private set; }
        public int TotalPage { get; private set; }

        public NewsPaging(int pageSize)
        {
            // IFNULL makes an empty table give 0 for both IDs instead of NULL.
            using (var reader = Tools.Query("SELECT IFNULL(MAX(NewsID), 0), IFNULL(MIN(NewsID), 0), COUNT(*) FROM News"))
            {
                reader.Read();
                MaxNewsID = reader.GetInt32(0);
                MinNewsID = reader.GetInt32(1);
                // Rounds up: 5 news with pageSize 2 give (5 + 2 - 1) / 2 = 3 pages; pageSize 0
                // makes the division throw.
                TotalPage = (reader.GetInt32(2) + pageSize - 1) / pageSize;
            }
        }
    }

    //The news newer than the last one read; all of them when none was read
    public class UnreadNews
    {
        public int UnreadNewsCount { get; private set; }

        public UnreadNews(string lastReadNewsID)
        {
            // Any other text that isn't a whole number makes int.Parse throw.
            var lastRead = string.IsNullOrEmpty(lastReadNewsID) ? 0 : int.Parse(lastReadNewsID);
            UnreadNewsCount = Convert.ToInt32(Tools.Scalar("SELECT COUNT(*) FROM News WHERE NewsID > ?", lastRead));
        }
    }
}
