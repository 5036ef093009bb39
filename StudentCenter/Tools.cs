/*
 * Runs SQL on the site's MySQL database and writes JavaScript answers to pages. Each call opens a
 * new connection through Command; Execute and Scalar close it before returning, while Query leaves
 * it open inside the returned reader, which the caller must dispose.
 */
using System.Configuration;
using System.Data;
using System.Web;
using System.Web.UI;
using MySqlConnector;

namespace StudentCenter
{
    public static class Tools
    {
        public static class Web
        {
            //The string is the whole answer to the request
            public static void ResponseJsObjectString(Page page, string jsObject)
            {
                // Clear drops anything already buffered so the body holds only jsObject, and End
                // stops the page from running further.
                page.Response.Clear();
                page.Response.ContentType = "text/javascript";
                page.Response.Write(jsObject);
                page.Response.End();
            }

            //Safe inside '...' or "..." in JavaScript
            public static string EncodeStringForJavaScript(string text)
            {
                return HttpUtility.JavaScriptStringEncode(text);
            }
        }

        //A command on a new connection to the database of Web.config; the values fill its ? in order
        private static MySqlCommand Command(string sql, object[] values)
        {
            var connection = new MySqlConnection(ConfigurationManager.ConnectionStrings["StudentCenter"].ConnectionString);
            connection.Open();
            var command = new MySqlCommand(sql, connection);
            foreach (var value in values)
            {
                // Parameters are unnamed, so they bind to the ? marks by position, and there must
                // be one value per mark.
                command.Parameters.Add(new MySqlParameter { Value = value });
            }
            return command;
        }

        public static int Execute(string sql, params object[] values)
        {
            // The second using closes the connection that Command opened; disposing the command
            // alone leaves it open.
            using (var command = Command(sql, values))
            using (command.Connection)
            {
                return command.ExecuteNonQuery();
            }
        }

        public static object Scalar(string sql, params object[] values)
        {
            using (var command = Command(sql, values))
            using (command.Connection)
            {
                return command.ExecuteScalar();
            }
        }

        //Closing the reader closes its connection
        public static MySqlDataReader Query(string sql, params object[] values)
        {
            // No other reference to the connection is kept, so it stays open until the reader is
            // disposed.
            return Command(sql, values).ExecuteReader(CommandBehavior.CloseConnection);
        }
    }
}
