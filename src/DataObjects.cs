using System;
using C1.Data;

namespace DataLibrary.DataObjects
{
    /// <summary>
    /// Typed row of the SQLSuppliers table, over the row that the table logic's events hand on.
    /// </summary>
    public class SQLSuppliersRow
    {
        private C1DataRow row;

        private SQLSuppliersRow(C1DataRow row)
        {
            this.row = row;
        }

        public static SQLSuppliersRow Obj(C1DataRow row)
        {
            return new SQLSuppliersRow(row);
        }

        public bool IsContactNameNull()
        {
            return Convert.IsDBNull(row["ContactName"]);
        }

        public bool IsCityNull()
        {
            return Convert.IsDBNull(row["City"]);
        }

        public bool IsCountryNull()
        {
            return Convert.IsDBNull(row["Country"]);
        }

        public bool IsPhoneNull()
        {
            return Convert.IsDBNull(row["Phone"]);
        }
    }
}
