/*
 * Loads and saves floor records. A direct query fetches one floor by ID, a mapper reads the first
 * row of a DataTable, and wrappers call stored procedures to list, fetch related data, add, update
 * and delete. Each wrapper puts its output parameters first in the parameter array, runs the
 * procedure, and then copies those outputs by array position into the caller's ref variables.
 * Inserting a parameter ahead of the outputs would therefore shift the positions read afterwards.
 * These calls use MeltaRoDB overloads that take no connection string.
 */
using System; 
using System.Collections;using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;
using MeltaRo.Utility;
using MeltaRo.Entity;

namespace MeltaRo.Utility
{
    /// <summary>
    /// Holds no state; every member is static and builds its own parameters per call.
    /// </summary>
    public class FloorDB
    {
        //根据楼层ID获取楼层详细
        public static FloorDetail GetFloorDetail(int floorID)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddInParam("@floorID", SqlDbType.Int, 4, floorID)
						};
            string sql = "SELECT FloorID,FloorName,TopAD,ContentAD,Backgroundimage,Sort,Status,AddTime FROM Floor  WHERE FloorID = @floorID";

            // The floor ID reaches the query as the typed @floorID parameter rather than being
            // concatenated into the SQL.
            SqlDataReader mysqlDataReader = MeltaRoDB.ExecuteReader(CommandType.Text, sql, sqlPram);


            // Returns null when no floor matches, unlike the category and payment lookups, which
            // return an empty record.
            if (mysqlDataReader.Read())
            {
                FloorDetail floorDetail = new FloorDetail();
                // FloorID comes from the argument rather than the row. CatID and SupplierID are
                // not selected, so they keep the FloorDetail defaults on this path.
                floorDetail.FloorID = floorID;
                floorDetail.FloorName = Utils.Parse<string>(mysqlDataReader["FloorName"], "");
                floorDetail.TopAD = Utils.Parse<string>(mysqlDataReader["TopAD"], "");
                floorDetail.ContentAD = Utils.Parse<string>(mysqlDataReader["ContentAD"], "");
                floorDetail.Backgroundimage = Utils.Parse<string>(mysqlDataReader["Backgroundimage"], "");
                // Each column goes through Utils.Parse with a per-field second argument: -1 for
                // Sort, 0 for Status and null for AddTime.
                floorDetail.Sort = Utils.Parse<int>(mysqlDataReader["Sort"], -1);
                floorDetail.Status = Utils.Parse<int>(mysqlDataReader["Status"], 0);
                floorDetail.AddTime = Utils.Parse<DateTime?>(mysqlDataReader["AddTime"], null);
                // The reader is closed on both the found and the not-found branch before the
                // method returns.
                mysqlDataReader.Close();
                return floorDetail;
            }
            mysqlDataReader.Close();
            return null;
        }

        /// <summary>
        /// Reads only Rows[0], so an empty table throws IndexOutOfRangeException. The table must
        /// have every named column, including CatID, or the column lookup throws.
        /// </summary>
        public static FloorDetail GetFloorDetail(DataTable dtFloor)
        {
            FloorDetail floorDetail = new FloorDetail();
            floorDetail.FloorID = Utils.Parse<int>(dtFloor.Rows[0]["FloorID"], -1);
            floorDetail.FloorName = Utils.Parse<string>(dtFloor.Rows[0]["FloorName"], "");
            floorDetail.CatID = Utils.Parse<int>(dtFloor.Rows[0]["CatID"], 0);
            floorDetail.TopAD = Utils.Parse<string>(dtFloor.Rows[0]["TopAD"], "");
            floorDetail.ContentAD = Utils.Parse<string>(dtFloor.Rows[0]["ContentAD"], "");
            floorDetail.Backgroundimage = Utils.Parse<string>(dtFloor.Rows[0]["Backgroundimage"], "");
            floorDetail.Sort = Utils.Parse<int>(dtFloor.Rows[0]["Sort"], -1);
            floorDetail.Status = Utils.Parse<int>(dtFloor.Rows[0]["Status"], 0);
            floorDetail.AddTime = Utils.Parse<DateTime?>(dtFloor.Rows[0]["AddTime"], null);
            return floorDetail;
        }

        public static DataTable GetFloorList(Int32 sid, int catID, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
						MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
						MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, sid),
						MeltaRoDB.AddInParam("@cid", SqlDbType.Int, 4, catID)
						};
            DataTable dtFloor = MeltaRoDB.ExecuteDataTable(CommandType.StoredProcedure, "XpProc_Floor_Get", sqlPram);
            // Positions 0 and 1 are the two output parameters declared first. The outputs are read
            // only after the procedure has run, and errorFlag is parsed with 1 as the second
            // argument.
            errorFlag = Utils.Parse<int>(sqlPram[0].Value, 1);
            errorMsg = Utils.Parse<string>(sqlPram[1].Value, "");
            return dtFloor;
        }

        /// <summary>
        /// Three output parameters lead the array here, so pids, errorFlag and errorMsg are read
        /// from positions 0, 1 and 2.
        /// </summary>
        public static DataSet GetFloorRelatedInfo(int supplierID, int floorID, ref string pids, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddOutParam("@pids", SqlDbType.VarChar, 1000),
						MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
						MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
						MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, supplierID),
						MeltaRoDB.AddInParam("@floorid", SqlDbType.Int, 4, floorID)
						};
            DataSet dsFloor = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_FloorRelatedInfo_Get", sqlPram);
            pids = Utils.Parse<string>(sqlPram[0].Value, "");
            errorFlag = Utils.Parse<int>(sqlPram[1].Value, 1);
            // Unlike GetFloorList, errorMsg is parsed with the text 数据库访问错误 as its second
            // argument.
            errorMsg = Utils.Parse<string>(sqlPram[2].Value, "数据库访问错误");
            return dsFloor;
        }

        /// <summary>
        /// Takes the same parameters as GetFloorList but returns a DataSet, so the procedure may
        /// return more than one result set.
        /// </summary>
        public static DataSet GetFloorAndPdt(int supplierID, int catID, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
						MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
						MeltaRoDB.AddInParam("@sid", SqlDbType.Int, 4, supplierID),
						MeltaRoDB.AddInParam("@cid", SqlDbType.Int, 4, catID)
						};
            DataSet dsFloor = MeltaRoDB.ExecuteDataset(CommandType.StoredProcedure, "XpProc_FloorAndPdt_Get", sqlPram);
            errorFlag = Utils.Parse<int>(sqlPram[0].Value, 1);
            errorMsg = Utils.Parse<string>(sqlPram[1].Value, "");
            return dsFloor;
        }

        /// <summary>
        /// No floor ID is sent; the procedure receives the floor fields, the supplier ID, and the
        /// pids, gids and sorts strings as VarChar(1000) inputs.
        /// </summary>
        public static void AddFloor(FloorDetail floorDetail, string pids, string gids, string sorts, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
						MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
						MeltaRoDB.AddInParam("@floorName", SqlDbType.VarChar, 50,floorDetail.FloorName),
                        MeltaRoDB.AddInParam("@catid", SqlDbType.Int, 4, floorDetail.CatID),
						MeltaRoDB.AddInParam("@TopAD", SqlDbType.VarChar, 1000,floorDetail.TopAD),
						MeltaRoDB.AddInParam("@ContentAD", SqlDbType.VarChar, 1000, floorDetail.ContentAD),
						MeltaRoDB.AddInParam("@Backgroundimage", SqlDbType.VarChar, 50, floorDetail.Backgroundimage),
						MeltaRoDB.AddInParam("@Sort", SqlDbType.Int, 4, floorDetail.Sort),
                        MeltaRoDB.AddInParam("@Status", SqlDbType.Int, 4, floorDetail.Status),
						MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, floorDetail.SupplierID),
						MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 1000, pids),
						MeltaRoDB.AddInParam("@gids", SqlDbType.VarChar, 1000, gids),
						MeltaRoDB.AddInParam("@sorts", SqlDbType.VarChar, 1000, sorts)
						};
            // errorFlag and errorMsg can be read only after ExecuteNonQuery returns, because the
            // procedure fills them during the call.
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Floor_Add", sqlPram);
            errorFlag = Utils.Parse<int>(sqlPram[0].Value, 1);
            errorMsg = Utils.Parse<string>(sqlPram[1].Value, "数据库访问错误");
        }

        public static void UpdateFloor(FloorDetail floorDetail, string pids, string gids, string sorts, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
						MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
                        MeltaRoDB.AddInParam("@floorID", SqlDbType.Int, 4, floorDetail.FloorID),
						MeltaRoDB.AddInParam("@floorName", SqlDbType.VarChar, 100, floorDetail.FloorName),
                        MeltaRoDB.AddInParam("@catid", SqlDbType.Int, 4, floorDetail.CatID),
						MeltaRoDB.AddInParam("@topAD", SqlDbType.VarChar, 1000, floorDetail.TopAD),
						MeltaRoDB.AddInParam("@contentAD", SqlDbType.VarChar, 1000, floorDetail.ContentAD),
						MeltaRoDB.AddInParam("@backgroundimage", SqlDbType.VarChar, 1000, floorDetail.Backgroundimage),
						MeltaRoDB.AddInParam("@sort", SqlDbType.Int, 4, floorDetail.Sort),
                        MeltaRoDB.AddInParam("@status", SqlDbType.Int, 4, floorDetail.Status),
						MeltaRoDB.AddInParam("@supplierid", SqlDbType.Int, 4, floorDetail.SupplierID),
						MeltaRoDB.AddInParam("@pids", SqlDbType.VarChar, 1000, pids),
						MeltaRoDB.AddInParam("@gids", SqlDbType.VarChar, 1000, gids),
						MeltaRoDB.AddInParam("@sorts", SqlDbType.VarChar, 1000, sorts)
						};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Floor_Update", sqlPram);
            errorFlag = Utils.Parse<int>(sqlPram[0].Value, 1);
            errorMsg = Utils.Parse<string>(sqlPram[1].Value, "数据库访问错误");
        }

        /// <summary>
        /// Sends the supplier ID along with the floor ID to the delete procedure.
        /// </summary>
        public static void DeleteFloor(int floorID, int supplierID, ref int errorFlag, ref string errorMsg)
        {
            SqlParameter[] sqlPram = {
						MeltaRoDB.AddOutParam("@errorFlag", SqlDbType.Int, 4),
						MeltaRoDB.AddOutParam("@errorMsg", SqlDbType.VarChar, 200),
						MeltaRoDB.AddInParam("@floorID", SqlDbType.Int, 4, floorID),
						MeltaRoDB.AddInParam("@supplierID", SqlDbType.Int, 4, supplierID)
						};
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_Floor_Delete", sqlPram);
            errorFlag = Utils.Parse<int>(sqlPram[0].Value, 1);
            errorMsg = Utils.Parse<string>(sqlPram[1].Value, "数据库访问错误");
        }


    }
}
