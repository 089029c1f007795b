/*
 * Stores and reads rows of the Template table, each one an ID, name, folder and sort order,
 * through MeltaRoDB with its shared connection string. Lookups return an open reader, a filled
 * TemplateDetails, or a bool that tells whether a folder is already registered. AddTemplate takes
 * the next ID as the table's largest ID plus one. Add, update and delete return -1 when the
 * database command throws.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Web;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
    public class TemplateDetails
    {
        public int TemplateID;
        public string Name;
        public string Folder;
        public int Sort;
    }

    public class TemplateDB
    {
        public bool IsTemplateExist(string folderName)
        {
            string sql_string = "SELECT COUNT(Folder) FROM Template WHERE Folder = @Folder";
            SqlParameter[] cmdParms = { new SqlParameter("@Folder", folderName ?? "") };
            // COUNT returns an int, so the scalar unboxes straight to int. A null folder name is
            // searched as an empty string.
            int count = (int)MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql_string, cmdParms);
            return count > 0 ? true : false;
        }

        public SqlDataReader GetTemplates()
        {
            string strSelect = "SELECT * FROM Template ORDER BY TemplateID";
            // The caller gets an open reader over every template, ordered by ID, and must close
            // it.
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString,CommandType.Text,strSelect, null);
        }
        public TemplateDetails GetTemplateDetials(int templateID)
        {
            string strSelect = "SELECT TemplateID,[Name],Folder,Sort FROM Template WHERE\tTemplateID = " + templateID.ToString();
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, strSelect, null);
            TemplateDetails details = new TemplateDetails();
            
            // With no matching row, the returned object keeps default values: ID 0, null strings
            // and Sort 0.
            if (dr.HasRows)
            {
                dr.Read();
                details.TemplateID = templateID;
                details.Name = dr.GetString(1);
                details.Folder = dr.GetString(2);
                details.Sort = dr.GetInt32(3);
            }
            dr.Close();
            return details;
        }
        public int AddTemplate(string name, string folder, int sort)
        {
            // On an empty table MAX is NULL, the scalar's text is empty, and the first ID is 1;
            // for example, IDs 1 to 3 give 4.
            string strSelect = "SELECT Max(TemplateID) + 1 FROM Template";
            object obj = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString,CommandType.Text, strSelect, null);
            string nmaxTemplateID = obj.ToString();
            int maxTemplateID = int.Parse(nmaxTemplateID==""?"1":nmaxTemplateID.ToString());
            // Single quotes in the name and folder are doubled. The text is built before the try,
            // so only running the insert maps a failure to -1.
            strSelect = "INSERT INTO Template (TemplateID,[Name],Folder,Sort) VALUES (" +
                maxTemplateID + ",'" + name.Replace("'", "''") + "','" + folder.Replace("'", "''") + "'," + sort +")";

            try
            {
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strSelect, null);
            }
            catch
            {
                maxTemplateID = -1;
            }
            return maxTemplateID ;
        }
        public int UpdateTemplate(int templateID, string name, string folder, int sort)
        {
            // The tab after SET separates the keyword from the first column.
            string strUpdate = "UPDATE Template SET" +
                "\t[Name] = '" + name.Replace("'", "''") + "'" +
                ",Folder = '" + folder.Replace("'", "''") + "'" +
                ",Sort = " + sort +
                " WHERE TemplateID = " + templateID;

            int iResult = 0;
            try
            {
                // Returns the number of rows changed, so 0 means no template has that ID.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strUpdate, null);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }
        public int DeleteTemplate(int templateID)
        {
            string strDelete = "DELETE FROM Template WHERE TemplateID = " + templateID.ToString();
            int iResult = 0;
            try
            {
                // Returns the number of rows removed, or -1 if the delete throws.
                iResult = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString,CommandType.Text, strDelete, null);
            }
            catch
            {
                iResult = -1;
            }
            return iResult;
        }

    }
}
