/*
 * Stores and retrieves zones, each made of a header row and a list of area rows. SaveZone writes
 * the header, reads back the key the procedure assigns, and writes each area under that key, all
 * inside one transaction. fetchZone rebuilds the same shape by reading headers and then running
 * one detail query per header. DeleteZoneHD sends only the zone id. Every method closes its
 * connection, and the helper's tracked connection, in finally.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalZone
    {
        /// <summary>
        /// Instance-wide list reassigned by fetchZone and DeleteZoneHD. SaveZone shadows it with
        /// its own local list.
        /// </summary>
        List<SqlParameter> paramList = new List<SqlParameter>();

        /// <summary>
        /// Saves a zone header and its area rows in one transaction: either all of them commit or
        /// none do. The connection is opened before the try block, so a failure in getSqlConnect
        /// escapes without reaching the catch.
        /// </summary>
        public String SaveZone(clsZoneHD objZoneHD)
        {
            List<SqlParameter> paramList = new List<SqlParameter>();
            string retMsg = "";
            SqlConnection connection = new SqlConnection();
            SqlTransaction tran;
            clsUtilities utilities = new clsUtilities();
            string HdId = "";
            connection = utilities.getSqlConnect();

            try
            {
                // Started before the state check. This one transaction is passed to every
                // RunNonQuery call for both the header and the areas.
                tran = connection.BeginTransaction();
                // Read up front because the number of areas decides below whether the save commits
                // or rolls back.
                List<clsZoneDT> objZoneDT = objZoneHD.ZoneDT;

                if (connection.State == ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@ZoneId", objZoneHD.ZoneId));
                    paramList.Add(new SqlParameter("@ZoneName", objZoneHD.ZoneName));
                    paramList.Add(new SqlParameter("@CompId", objZoneHD.CompId));
                    paramList.Add(new SqlParameter("@BranchId", objZoneHD.BranchId));
                    paramList.Add(new SqlParameter("@CreateUid", objZoneHD.CreateUid));
                    paramList.Add(new SqlParameter("@CreateDate", objZoneHD.CreateDate));
                    paramList.Add(new SqlParameter("@EditUid", objZoneHD.EditUid));
                    paramList.Add(new SqlParameter("@EditDate", objZoneHD.EditDate));



                    // Input-output parameter through which sp_SaveZoneHD hands back the header
                    // key. It starts as an empty string, and Size 50 caps the returned text at 50
                    // characters. That value becomes the ZoneId of every area row.
                    SqlParameter pkId = new SqlParameter();
                    pkId.Direction = ParameterDirection.InputOutput;
                    pkId.ParameterName = "@HdId";
                    pkId.Value = "";
                    pkId.Size = 50;
                    paramList.Add(pkId);


                    utilities.RunNonQuery("sp_SaveZoneHD", paramList.ToArray(), connection, tran);

                    // Read only after the procedure has run, because the output value is filled in
                    // on execution.
                    HdId = pkId.Value.ToString();

                    // A zone must carry at least one area. With an empty list the header write is
                    // rolled back and the save fails with an exception. A null ZoneDT fails here
                    // too, with a null reference raised inside the try.
                    if (objZoneDT.Count > 0)
                    {


                        // Each area is written under the new header key, not the ZoneId the caller
                        // supplied. For example, a header with two areas makes three procedure
                        // calls that commit together.
                        foreach (clsZoneDT area in objZoneDT)
                        {
                            paramList = new List<SqlParameter>();
                            paramList.Add(new SqlParameter("@ZoneId", HdId));
                            paramList.Add(new SqlParameter("@Area", area.Area));

                            utilities.RunNonQuery("sp_SaveZoneDT", paramList.ToArray(), connection, tran);
                        }
                    }
                    else
                    {
                        tran.Rollback();
                        retMsg = "Error";
                        throw new Exception("Order Deail Not Found");
                    }

                    // Reached only when the header and every area call succeeded, since an
                    // exception from any of them skips the commit.
                    tran.Commit();
                }
            }
            catch (Exception ex)
            {
                retMsg = ex.Message;
                throw ex;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }
            return retMsg;
        }



        /// <summary>
        /// Returns every header matched by obj.ZoneId, each with its ZoneDT list filled. With no
        /// matching headers the list comes back empty, never null.
        /// </summary>
        public List<clsZoneHD> fetchZone(clsZoneHD obj)
        {
            paramList = new List<SqlParameter>();

            SqlConnection connection = new SqlConnection();
            clsUtilities utilities = new clsUtilities();
            DataTable headerTable = new DataTable();
            DataTable detailsTable = new DataTable();
            List<clsZoneHD> zoneList = new List<clsZoneHD>();
            try
            {
                connection = utilities.getSqlConnect();

                if (connection.State == System.Data.ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();
                    paramList.Add(new SqlParameter("@ZoneId", obj.ZoneId));
                    headerTable = utilities.getRecords_DT("Sp_FetchZoneHd", paramList.ToArray(), connection);

                    if (headerTable.Rows.Count > 0)
                    {
                        foreach (DataRow rowHD in headerTable.Rows)
                        {
                            clsZoneHD objhd = new clsZoneHD();

                            // Every column is copied as text through ToString, so a database null
                            // becomes an empty string.
                            objhd.ZoneId = rowHD["ZoneId"].ToString();
                            objhd.ZoneName = rowHD["ZoneName"].ToString();
                            objhd.CompId = rowHD["CompId"].ToString();
                            objhd.BranchId = rowHD["BranchId"].ToString();
                            objhd.CreateUid = rowHD["CreateUid"].ToString();
                            objhd.CreateDate = rowHD["CreateDate"].ToString();
                            objhd.EditUid = rowHD["EditUid"].ToString();
                            objhd.EditDate = rowHD["EditDate"].ToString();

                            // The area list is created even when no details exist, so callers get
                            // an empty list rather than null.
                            objhd.ZoneDT = new List<clsZoneDT>();
                            paramList = new List<SqlParameter>();
                            // Details are keyed by each header's own ZoneId. Three headers
                            // therefore lead to one header query and three detail queries, all on
                            // the same open connection.
                            paramList.Add(new SqlParameter("@ZoneId", rowHD["ZoneId"].ToString()));
                            detailsTable = utilities.getRecords_DT("Sp_FetchZoneDT", paramList.ToArray(), connection);
                            if (detailsTable.Rows.Count > 0)
                            {
                                foreach (DataRow rowDT in detailsTable.Rows)
                                {
                                    clsZoneDT objdt = new clsZoneDT();
                                    objdt.ZoneId = rowDT["ZoneId"].ToString();
                                    objdt.Area = rowDT["Area"].ToString();

                                    objhd.ZoneDT.Add(objdt);
                                }
                            }
                            zoneList.Add(objhd);
                        }

                    }
                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }


            return zoneList;
        }





        /// <summary>
        /// Passes only obj.ZoneId to Sp_DeleteZoneHD, with no transaction around the call.
        /// </summary>
        public String DeleteZoneHD(clsZoneHD obj)
        {
            SqlConnection connection = new SqlConnection();
            clsUtilities utilities = new clsUtilities();
            string retMsg = "";
            try
            {
                connection = utilities.getSqlConnect();

                if (connection.State == System.Data.ConnectionState.Open)
                {
                    paramList = new List<SqlParameter>();

                    paramList.Add(new SqlParameter("@ZoneId", obj.ZoneId));
                  


                    utilities.RunNonQuery("Sp_DeleteZoneHD", paramList.ToArray(), connection);
                    retMsg = "";
                }
                else
                    throw new Exception("Connectivity Problem");
            }
            catch (Exception e)
            {
                retMsg = e.Message.ToString();
                throw e;
            }
            finally
            {
                connection.Close();
                connection.Dispose();
                connection = null;
                utilities.CloseSqlConnection();
            }
            return retMsg;
        }

    }
}
