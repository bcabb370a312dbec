/*
 * Wraps SQL Server access and two helpers. The constructor loads server settings from AppSettings,
 * getSqlConnect opens a connection from them, and the getRecords_DT, getRecords_DS and RunNonQuery
 * overloads run named stored procedures on a connection the caller passes in, optionally inside a
 * transaction. The opened connection is also kept in a field so that CloseSqlConnection can close
 * it later. Encrypt3DES returns Base64 Triple DES ciphertext keyed from the configured
 * EncryptionKey, and SendSMS posts to the configured gateway and returns its reply.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.SqlClient;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

namespace eStockApp_BLL.Model
{
    public class clsUtilities
    {
        /// <summary>
        /// The connection settings are static, so all instances share them, and each new instance
        /// overwrites them from AppSettings in its constructor.
        /// </summary>
        private static string SqlPassword = "";
        private static string ServerInstance = "";
        private static string ServerUName = "";
        private static string DatabaseName = "";

        /// <summary>
        /// Read once when the type is initialised and shared by every call to Encrypt3DES.
        /// </summary>
        private static string enkey = ConfigurationManager.AppSettings["EncryptionKey"];
        /// <summary>
        /// Holds the connection last opened by getSqlConnect on this instance, so
        /// CloseSqlConnection can reach it; each getSqlConnect call replaces it.
        /// </summary>
        private SqlConnection sqlConnection = null;
        /// <summary>
        /// rdr and cmd are replaced at the start of each query and reset to null in its finally
        /// block, while dt and ds keep the last result; overlapping calls on one instance would
        /// share all four.
        /// </summary>
        private SqlDataReader rdr = null;

        private DataTable dt=new DataTable();
        private DataSet ds=new DataSet();
        private SqlCommand cmd = new SqlCommand();

        /// <summary>
        /// A missing key leaves its field null; in the connection string a null server, user or
        /// password becomes empty text, while a null DatabaseName makes getSqlConnect throw at
        /// Trim.
        /// </summary>
        public clsUtilities()
        {
            ServerInstance = ConfigurationManager.AppSettings["ServerInstance"];
            ServerUName = ConfigurationManager.AppSettings["ServerUName"];
            SqlPassword = ConfigurationManager.AppSettings["SqlPassword"];
            DatabaseName = ConfigurationManager.AppSettings["DatabaseName"];
        }

        /// <summary>
        /// Builds a SQL login connection string from the static settings, opens it, and both
        /// returns it and keeps it in the field; closing it is the caller's job, either directly or
        /// through CloseSqlConnection.
        /// </summary>
        public SqlConnection getSqlConnect()
        {
            try
            {
                sqlConnection = new SqlConnection();
                // Connection TimeOut is in seconds, so 3000 lets Open wait up to fifty minutes
                // before failing.
                sqlConnection.ConnectionString = "Server=" + ServerInstance + ";uid=" + ServerUName + ";pwd=" + SqlPassword + ";database=" + DatabaseName.Trim() + "; Connection TimeOut = 3000";
                sqlConnection.Open();
                return sqlConnection;
            }
            catch (Exception ex)
            {
                // On any failure, including a failed Open, the connection is closed and the field
                // cleared, so a later CloseSqlConnection does nothing; the exception then goes
                // back to the caller.
                sqlConnection.Close();
                sqlConnection.Dispose();
                sqlConnection = null;
                throw ex;
            }
        }
        public void CloseSqlConnection()
        {
            if (sqlConnection != null)
            {
                sqlConnection.Close();
                sqlConnection.Dispose();
                sqlConnection = null;
            }
        }
        /// <summary>
        /// Runs a stored procedure on an already open connection and returns a new DataSet whose
        /// only table is loaded from the first result set; the connection stays open for the
        /// caller.
        /// </summary>
        public DataSet getRecords_DS(string strStoreProcedureName, SqlParameter[] param, SqlConnection objtempconn)
        {
            try
            {
                ds = new DataSet();
                dt = new DataTable();
                cmd = new SqlCommand();
                // param must not be null, because the loop would throw; pass an empty array when
                // the procedure takes no parameters, as dalBanner does.
                foreach (SqlParameter parmmeter in param)
                {
                    cmd.Parameters.Add(parmmeter);
                }
                cmd.Connection = objtempconn;
                cmd.CommandText = strStoreProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;
                // CommandTimeout is in seconds, so 36000 allows ten hours; the getRecords_DT
                // overloads keep the 30-second default.
                cmd.CommandTimeout = 36000;
                rdr = cmd.ExecuteReader();
                dt.Load(rdr);
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Same as the overload above, but the command is enlisted in sqlTran, which must belong to
        /// objtempconn or ExecuteReader throws; commit and rollback stay with the caller.
        /// </summary>
        public DataSet getRecords_DS(string strStoreProcedureName, SqlParameter[] param, SqlConnection objtempconn, SqlTransaction sqlTran)
        {
            try
            {
                ds = new DataSet();
                dt = new DataTable();
                cmd = new SqlCommand();
                foreach (SqlParameter parmmeter in param)
                {
                    cmd.Parameters.Add(parmmeter);
                }
                cmd.Connection = objtempconn;
                cmd.Transaction = sqlTran;
                cmd.CommandText = strStoreProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.CommandTimeout = 36000;
                rdr = cmd.ExecuteReader();
                dt.Load(rdr);
                ds.Tables.Add(dt);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            return ds;
        }
        /// <summary>
        /// Runs a stored procedure on an open connection and returns its first result set as a
        /// fresh DataTable, using the default command timeout; the connection is left open.
        /// </summary>
        public DataTable getRecords_DT(string strStoreProcedureName, SqlParameter[] param, SqlConnection objtempconn)
        {
            try
            {
                dt = new DataTable();
                cmd = new SqlCommand();
                foreach (SqlParameter parmmeter in param)
                {
                    cmd.Parameters.Add(parmmeter);
                }
                cmd.CommandText = strStoreProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = objtempconn;
                rdr = cmd.ExecuteReader();
                dt.Load(rdr);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            return dt;
        }
        /// <summary>
        /// Transactional form of getRecords_DT: the command is bound to sqlConn and sqlTran before
        /// the parameters are added, and the timeout stays at the default.
        /// </summary>
        public DataTable getRecords_DT(string strStoreProcedureName, SqlParameter[] param, SqlConnection sqlConn, SqlTransaction sqlTran)
        {
            try
            {
                dt = new DataTable();
                cmd = new SqlCommand();
                cmd.Connection = sqlConn;
                cmd.Transaction = sqlTran;
                foreach (SqlParameter parmmeter in param)
                {
                    cmd.Parameters.Add(parmmeter);
                }
                cmd.CommandText = strStoreProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;
                rdr = cmd.ExecuteReader();
                dt.Load(rdr);
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (rdr != null)
                {
                    rdr.Close();
                    rdr.Dispose();
                    rdr = null;
                }
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            return dt;
        }

        /// <summary>
        /// Executes a stored procedure for its effect and returns ExecuteNonQuery's count of
        /// affected rows, which is -1 when the procedure sets NOCOUNT on.
        /// </summary>
        public int RunNonQuery(string strStoreProcedureName, SqlParameter[] param, SqlConnection conntmp)
        {
            int iResult = 0;
            try
            {
                cmd = new SqlCommand();
                foreach (SqlParameter parmmeter in param)
                {
                    cmd.Parameters.Add(parmmeter);
                }
                cmd.CommandText = strStoreProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = conntmp;
                iResult = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            return iResult;
        }
        /// <summary>
        /// Same as above but inside tran; a CommandTimeout of 360000 seconds is one hundred hours.
        /// </summary>
        public int RunNonQuery(string strStoreProcedureName, SqlParameter[] param, SqlConnection conntmp, SqlTransaction tran)
        {
            int iResult = 0;
            try
            {
                cmd = new SqlCommand();
                foreach (SqlParameter parmmeter in param)
                {
                    cmd.Parameters.Add(parmmeter);
                }
                cmd.CommandText = strStoreProcedureName;
                cmd.CommandType = CommandType.StoredProcedure;
                cmd.Connection = conntmp;
                cmd.Transaction = tran;
                cmd.CommandTimeout = 360000;
                iResult = cmd.ExecuteNonQuery();
            }
            catch (Exception ex)
            {
                throw ex;
            }
            finally
            {
                if (cmd != null)
                {
                    cmd.Dispose();
                    cmd = null;
                }
            }
            return iResult;
        }

        /// <summary>
        /// Encrypts the UTF-8 bytes of toEncrypt with Triple DES in ECB mode and PKCS7 padding,
        /// keyed by the 16-byte MD5 hash of enkey, and returns Base64, so the same input always
        /// yields the same output. Any failure, including a null input, comes back as a
        /// CryptographicException with the inner message appended.
        /// </summary>
        public static string Encrypt3DES(string toEncrypt)
        {           
            try
            {
                byte[] key = null;
                byte[] Data = System.Text.Encoding.UTF8.GetBytes(toEncrypt);

                // Initialize the crypto provider.
                MD5CryptoServiceProvider MD5 = new MD5CryptoServiceProvider();
                key = MD5.ComputeHash(System.Text.Encoding.UTF8.GetBytes(enkey));

                MD5.Clear();

                TripleDESCryptoServiceProvider TripDES = new TripleDESCryptoServiceProvider();

                TripDES.Key = key;
                TripDES.Mode = CipherMode.ECB;
                TripDES.Padding = System.Security.Cryptography.PaddingMode.PKCS7;


                // PKCS7 always adds padding up to the next multiple of 8 bytes, so 5 bytes of text
                // become 8 bytes and 8 bytes become 16, before Base64.
                byte[] Result = TripDES.CreateEncryptor().TransformFinalBlock(Data, 0, Data.Length);

                TripDES.Clear();

                return Convert.ToBase64String(Result, 0, Result.Length);
            }
            catch (Exception ex)
            {
                throw new System.Security.Cryptography.CryptographicException("Invalid Message or Invalid RequestId" + ex.Message);
            }
        }

       /// <summary>
       /// Sends strMessage to strMobile_Number through the gateway from AppSettings and returns the
       /// response body; any failure, including an error status, is returned as the exception
       /// message instead of being thrown.
       /// </summary>
       public string SendSMS(string strMobile_Number, string strMessage)
        {
            WebProxy myProxy = null;
            HttpWebRequest req = null;
            StreamWriter requestWriter = null;
            StreamReader responseReader = null;
            try
            {
                string responseData = null;
                string strPOST = null;

                // The number and message are URL-escaped so that spaces and symbols such as &
                // survive in the query string; the gateway setting must end with a path separator
                // because sms is appended directly.
                strPOST = ConfigurationManager.AppSettings["SmsGateway"] + "sms?auth=SMS_AUTH_TOKEN_PLACEHOLDER&msisdn=" + Uri.EscapeDataString(strMobile_Number) + "&senderid=SENDID&message=" + Uri.EscapeDataString(strMessage);

                req = (HttpWebRequest)WebRequest.Create(strPOST);

                req.Method = "POST";
                if (myProxy != null)
                {
                    req.Proxy = myProxy;
                }
                req.ContentType = "application/x-www-form-urlencoded";

                requestWriter = new StreamWriter(req.GetRequestStream());
                requestWriter.Write(strPOST);
                requestWriter.Flush();
                requestWriter.Close();

                responseReader = new StreamReader(req.GetResponse().GetResponseStream());
                responseData = responseReader.ReadToEnd();
                responseReader.Close();

                return responseData;
            }
            catch (Exception ex)
            {
               
                return ex.Message;
            }
            finally
            {
                if (requestWriter != null)
                {
                    requestWriter.Close();
                }
                if (responseReader != null)
                {
                    responseReader.Close();
                }
                req = null;
                myProxy = null;
            }
          
        }
    }
}
