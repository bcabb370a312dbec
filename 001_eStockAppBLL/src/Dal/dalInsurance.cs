/*
 * Declares an insurance data-access class whose only member is an empty SQL parameter list.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using eStockApp_BLL.Model;

namespace eStockApp_BLL.Dal
{
    public class dalInsurance
    {
        #region Create Section
        List<SqlParameter> paramList = new List<SqlParameter>();
        #endregion
    }
}
