/*
 * Runs the stored procedure that records a third-party login against a member, and returns its
 * outcome through three output parameters. Both provider pages call TPMemberLogin with the
 * provider's user id and a short provider tag, then use the returned member id to sign the user
 * in.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using MeltaRo.DBUtility;
using MeltaRo.Common;

namespace MeltaRo.TPLogin
{
    ///<summary>
    ///开放登录信息操作
    ///</summary>
    public class TPMemberDB
    {
        public static void TPMemberLogin(string uid, string password, string email, int sex, DateTime birthday, string nickName, string code, string remark, string ip, string tpno, ref int memberID, ref int errorFlag, ref string errorMsg)
        {
            // The three output parameters come first because they are read back by index 0, 1 and
            // 2 after the call, so reordering the array breaks those reads. Declared sizes bound
            // the inputs, for example 100 characters for uid and 20 for tpno.
            SqlParameter[] prams = {
                                      MeltaRoDB.AddOutParam("@memberID",SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@errorFlag",SqlDbType.Int,4),
                                      MeltaRoDB.AddOutParam("@errorMsg",SqlDbType.VarChar,200),
                                      MeltaRoDB.AddInParam("@uid",SqlDbType.VarChar,100,uid),
                                      MeltaRoDB.AddInParam("@password",SqlDbType.VarChar,50,password),
                                      MeltaRoDB.AddInParam("@email",SqlDbType.VarChar,50,email),
                                      MeltaRoDB.AddInParam("@sex",SqlDbType.Int,4,sex),
                                      MeltaRoDB.AddInParam("@Birthday",SqlDbType.DateTime,8,birthday),
                                      MeltaRoDB.AddInParam("@NickName",SqlDbType.VarChar,50,nickName),
                                      MeltaRoDB.AddInParam("@code",SqlDbType.VarChar,50,code),
                                      MeltaRoDB.AddInParam("@remark",SqlDbType.VarChar,100,remark),
                                      MeltaRoDB.AddInParam("@ip",SqlDbType.VarChar,50,ip),
                                      MeltaRoDB.AddInParam("@tpno",SqlDbType.VarChar,20,tpno)
                                  };
            MeltaRoDB.ExecuteNonQuery(CommandType.StoredProcedure, "XpProc_MemberThirdPart_Insert", prams);
            // Outputs are converted through Utils.Parse with -1, 0 and "" passed as defaults, and
            // callers treat a memberID of -1 as failure because they test memberID > 0.
            memberID = Utils.Parse<int>(prams[0].Value, -1);
            errorFlag = Utils.Parse<int>(prams[1].Value, 0);
            errorMsg = Utils.Parse<string>(prams[2].Value, "");
        }

    }
}
