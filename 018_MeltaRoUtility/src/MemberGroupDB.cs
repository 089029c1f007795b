/*
 * Instance methods that read and change the MemberGroup table and count members per group, with
 * MemberGroupDetails as the row holder. SQL text is built by concatenation: integer ids go in
 * directly, text values have single quotes doubled, and id lists are filtered through ToIdList.
 * Adding or updating a default group also clears IsDefault on every other group, and
 * ChangeDefaultGroup does both steps in one batch. Most methods catch every exception and report
 * -1 or 0 instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.Entity;
using MeltaRo.DBUtility;

namespace MeltaRo.Utility
{
	/// <summary>
	/// MemberGroupDB 的摘要说明。
	/// </summary>
	public class MemberGroupDB
	{
        public decimal GetLeastAmount(int groupID)
        {
            // 0 is returned on any failure: a missing group makes ExecuteScalar's result null so
            // ToString throws, and a NULL LeastAmount becomes empty text that decimal.Parse
            // rejects.
            decimal result = 0;
            string sql = "Select LeastAmount From MemberGroup Where MemberGroupID = "+ groupID;
            try
            {
                result = decimal.Parse(MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql).ToString());
            }
            catch
            {
            }
            return result;
        }

        public SqlDataReader GetMemberGroups()
        {
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM MemberGroup ORDER BY MemberGroupID");
        }

        public SqlDataReader GetMemberGroups(string memberGroups)
        {
            // Non-integer parts are dropped first, e.g. "3, x,5" becomes "3,5".
            string idList = ToIdList(memberGroups);
            // An empty id list becomes IN (NULL), which matches no row, instead of the invalid "IN
            // ()".
            return MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT * FROM MemberGroup Where MemberGroupID In (" + (idList.Length == 0 ? "NULL" : idList) + ") ORDER BY MemberGroupID");
        }

	    public MemberGroupDetails GetMemberGroupDetails(int memberGroupID)
        {
            SqlDataReader dr = MeltaRoDB.ExecuteReader(MeltaRoDB.ConnectionString, CommandType.Text,"SELECT MemberGroupID,GroupName,Discount,Logo,LeastAmount,IsDefault FROM MemberGroup WHERE\tMemberGroupID = " + memberGroupID);
            MemberGroupDetails details = new MemberGroupDetails();
            
            // With no row the caller still gets a new object with MemberGroupID 0 and null
            // strings, never null.
            if(dr.HasRows)
            {
                dr.Read();

                details.MemberGroupID = memberGroupID;
                details.GroupName = dr.GetString(1);
                details.Discount = dr.GetString(2);
                details.Logo = dr.GetString(3);
                details.LeastAmount = dr.GetDecimal(4);
                // IsDefault is true only when the stored value's text is exactly "1".
                details.IsDefault = (dr.GetValue(5).ToString() == "1")?true:false;
            }

            dr.Close();

            return details;
        }

        public int AddMemberGroup(string groupName, string discount, string logo, decimal leastAmount, bool isDefault)
        {
            // The next id is the current maximum plus one, e.g. 4 gives 5; on an empty table Max
            // returns NULL, whose text is empty, so the id starts at 1.
            string tempVal = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "SELECT Max(MemberGroupID) + 1 FROM MemberGroup").ToString();
            int memberGroupID = int.Parse(tempVal == "" ? "1" : tempVal.ToString());
            
            // 插入新会员组  
            try
            {
                // Doubling single quotes keeps a value such as it's inside its string literal; a
                // null logo is stored as empty text.
                string sql = "INSERT INTO MemberGroup (MemberGroupID,GroupName,Discount,Logo,LeastAmount,IsDefault) VALUES (" + memberGroupID + ",'" + groupName.Replace("'","''") + "','" + discount.Replace("'", "''") + "','" + (logo ?? "").Replace("'", "''") + "'," + leastAmount + "," + (isDefault ? "1" : "0") + ")";
                MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, sql);

                if (isDefault)
                {
                    // Runs after the insert so the new group is left as the only default.
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update MemberGroup set IsDefault = 0 where MemberGroupID <> " + memberGroupID);
                }
            }
            catch
            {
                // -1 signals an exception; otherwise the new id is returned.
                memberGroupID = -1;
            }

            return memberGroupID;
        }

        public int UpdateMemberGroup(int memberGroupID, string groupName, string discount, string logo, decimal leastAmount, bool isDefault)
        {
            string sql = "UPDATE MemberGroup SET GroupName = '" + groupName.Replace("'","''") + "',Discount = '" + discount.Replace("'","''") + "',Logo = '" + (logo ?? "").Replace("'", "''") + "',LeastAmount = " + leastAmount + ",IsDefault = " + (isDefault ? "1" : "0") +" WHERE MemberGroupID = " + memberGroupID;
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text,sql);

                if (isDefault)
                {
                    // Same default-clearing step as in AddMemberGroup, keyed by the updated id.
                    MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update MemberGroup set IsDefault = 0 where MemberGroupID <> " + memberGroupID);
                }
            }
            catch
            {
                // -1 marks an exception; otherwise the affected-row count from the update is
                // returned.
                result = -1;
            }

            return result;
        }

        public int DeleteMemberGroup(int memberGroupID)
        {
            int result = 0;
            try
            {
                result = MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "DELETE FROM MemberGroup WHERE MemberGroupID = " + memberGroupID);
            }
            catch
            {
                result = -1;
            }

            return result;
        }

        public int GetMemberCount(int groupID)
        {
            // Members with Status below 0 and the one named anonymous are left out of the count;
            // the id is compared as a quoted value.
            string sql = "SELECT count(MemberID) FROM Member where GroupId = '" + groupID + "' and Status > -1 and [Name] <> 'anonymous'";
            int result = 0;
            try
            {
                object test = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, sql);
                result = int.Parse(test.ToString());
            }
            catch
            {
                // Any failure counts as 0 members.
                result = 0;
            }

            return result;
        }

        public int GetDefaultGroupID()
        {
            object test = MeltaRoDB.ExecuteScalar(MeltaRoDB.ConnectionString, CommandType.Text, "select MemberGroupID from MemberGroup where IsDefault = 1");
            // No default group gives null and so 0; with several defaults, ExecuteScalar yields
            // the first row's id.
            return test == null ? 0 : Convert.ToInt32(test);
        }

        public int ChangeDefaultGroup(string groupID)
        {
            SqlParameter[] param = new SqlParameter[1];
            param[0] = MeltaRoDB.AddInParam("@groupID", SqlDbType.Int, 4, groupID);
            // The batch first clears IsDefault on all other groups, then sets it on this one; if
            // groupID matches no row, every group ends with IsDefault 0.
            return MeltaRoDB.ExecuteNonQuery(MeltaRoDB.ConnectionString, CommandType.Text, "update MemberGroup set IsDefault = 0 where MemberGroupID != @groupID"
                                                + ";update MemberGroup set IsDefault = 1 where MemberGroupID = @groupID", param);
        }

        /// <summary>
        /// 只保留逗号分隔列表中的整数ID
        /// </summary>
        private static string ToIdList(string ids)
        {
            if (string.IsNullOrEmpty(ids))
            {
                return "";
            }
            List<string> list = new List<string>();
            foreach (string part in ids.Split(','))
            {
                int id;
                // Parts that are not integers are dropped and kept ones are re-printed, e.g. " 7
                // ,a,08" gives "7,8"; null or empty input gives empty text.
                if (int.TryParse(part.Trim(), out id))
                {
                    list.Add(id.ToString());
                }
            }
            return string.Join(",", list.ToArray());
        }
    }

    /// <summary>
    /// 会员级别
    /// </summary>
    public class MemberGroupDetails
    {
        public int MemberGroupID;
        public string GroupName;
        public string Discount;
        public string Logo;
        public decimal LeastAmount;
        public bool IsDefault;
    }
}
