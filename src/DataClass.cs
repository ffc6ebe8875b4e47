/*
 * A designer-built component ties one schema definition, loaded from embedded resources into
 * schemaDef1, to six table-logic objects and six dataset-logic objects. Each dataset's
 * BeforeGenerateSql handler checks which table view is being fetched and, on a match, swaps in a
 * hand-written OLE DB SELECT and marks the event Overridden. The SQLSuppliers table's
 * BeforeUpdateRow handler builds its own delete, insert and update commands, plus reselect
 * queries, for each changed row. All commands use the schema connection named "Connection", and
 * the delete path also joins that connection's current transaction.
 */
using System.ComponentModel;
using System.Data.OleDb;
using C1.Data;

namespace DataLibrary
{
    public class DataClass : System.ComponentModel.Component
    {
        /// <summary>
        /// Adding itself to the container lets the container site and dispose this component with
        /// its other components, before the designer code builds the children.
        /// </summary>
        public DataClass(System.ComponentModel.IContainer container)
        {
            ///
            /// Required for Windows.Forms Class Composition Designer support
            ///
            container.Add(this);
            InitializeComponent();
        }
	/// <summary>
	/// Used when the component is created in code without a designer container.
	/// </summary>
	public DataClass()
	{
            InitializeComponent();
        }

        #region Component Designer generated code
        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(DataClass));
            this.schemaDef1 = new C1.Data.C1SchemaDef();
            this.table_SQLCityCountry = new C1.Data.C1TableLogic();
            this.table_SQLCustomerInfo = new C1.Data.C1TableLogic();
            this.table_SQLFilterByCountry = new C1.Data.C1TableLogic();
            this.table_SQLCountries = new C1.Data.C1TableLogic();
            this.table_SQLBestSellingProducts = new C1.Data.C1TableLogic();
            this.table_SQLSuppliers = new C1.Data.C1TableLogic();
            this.dataset_DataSet1 = new C1.Data.C1DataSetLogic();
            this.dataset_DataSet2 = new C1.Data.C1DataSetLogic();
            this.dataset_DataSet3 = new C1.Data.C1DataSetLogic();
            this.dataset_DataSet4_1 = new C1.Data.C1DataSetLogic();
            this.dataset_DataSet4_2 = new C1.Data.C1DataSetLogic();
            this.dataset_DataSet5 = new C1.Data.C1DataSetLogic();
            ((System.ComponentModel.ISupportInitialize)(this.schemaDef1)).BeginInit();
            // 
            // schemaDef1
            // 
            this.schemaDef1.DummyImage = ((System.Drawing.Bitmap)(resources.GetObject("schemaDef1.DummyImage")));
            this.schemaDef1.SerializedSchemaXML = this.schemaDef1.GetSchemaFromResources(resources, "schemaDef1", this);
            // 
            // table_SQLCityCountry
            // 
            this.table_SQLCityCountry.SchemaComponent = this.schemaDef1;
            this.table_SQLCityCountry.SchemaPersist = this.schemaDef1;
            this.table_SQLCityCountry.Table = "SQLCityCountry";
            // 
            // table_SQLCustomerInfo
            // 
            this.table_SQLCustomerInfo.SchemaComponent = this.schemaDef1;
            this.table_SQLCustomerInfo.SchemaPersist = this.schemaDef1;
            this.table_SQLCustomerInfo.Table = "SQLCustomerInfo";
            // 
            // table_SQLFilterByCountry
            // 
            this.table_SQLFilterByCountry.SchemaComponent = this.schemaDef1;
            this.table_SQLFilterByCountry.SchemaPersist = this.schemaDef1;
            this.table_SQLFilterByCountry.Table = "SQLFilterByCountry";
            // 
            // table_SQLCountries
            // 
            this.table_SQLCountries.SchemaComponent = this.schemaDef1;
            this.table_SQLCountries.SchemaPersist = this.schemaDef1;
            this.table_SQLCountries.Table = "SQLCountries";
            // 
            // table_SQLBestSellingProducts
            // 
            this.table_SQLBestSellingProducts.SchemaComponent = this.schemaDef1;
            this.table_SQLBestSellingProducts.SchemaPersist = this.schemaDef1;
            this.table_SQLBestSellingProducts.Table = "SQLBestSellingProducts";
            // 
            // table_SQLSuppliers
            // 
            this.table_SQLSuppliers.SchemaComponent = this.schemaDef1;
            this.table_SQLSuppliers.SchemaPersist = this.schemaDef1;
            this.table_SQLSuppliers.Table = "SQLSuppliers";
            this.table_SQLSuppliers.BeforeUpdateRow += new C1.Data.RowUpdateEventHandler(this.table_SQLSuppliers_BeforeUpdateRow);
            // 
            // dataset_DataSet1
            // 
            this.dataset_DataSet1.DataSetDef = "DataSet1";
            this.dataset_DataSet1.SchemaComponent = this.schemaDef1;
            this.dataset_DataSet1.SchemaPersist = this.schemaDef1;
            this.dataset_DataSet1.BeforeGenerateSql += new C1.Data.GenerateSqlEventHandler(this.dataset_DataSet1_BeforeGenerateSql);
            // 
            // dataset_DataSet2
            // 
            this.dataset_DataSet2.DataSetDef = "DataSet2";
            this.dataset_DataSet2.SchemaComponent = this.schemaDef1;
            this.dataset_DataSet2.SchemaPersist = this.schemaDef1;
            this.dataset_DataSet2.BeforeGenerateSql += new C1.Data.GenerateSqlEventHandler(this.dataset_DataSet2_BeforeGenerateSql);
            // 
            // dataset_DataSet3
            // 
            this.dataset_DataSet3.DataSetDef = "DataSet3";
            this.dataset_DataSet3.SchemaComponent = this.schemaDef1;
            this.dataset_DataSet3.SchemaPersist = this.schemaDef1;
            this.dataset_DataSet3.BeforeGenerateSql += new C1.Data.GenerateSqlEventHandler(this.dataset_DataSet3_BeforeGenerateSql);
            // 
            // dataset_DataSet4_1
            // 
            this.dataset_DataSet4_1.DataSetDef = "DataSet4_1";
            this.dataset_DataSet4_1.SchemaComponent = this.schemaDef1;
            this.dataset_DataSet4_1.SchemaPersist = this.schemaDef1;
            this.dataset_DataSet4_1.BeforeGenerateSql += new C1.Data.GenerateSqlEventHandler(this.dataset_DataSet4_1_BeforeGenerateSql);
            // 
            // dataset_DataSet4_2
            // 
            this.dataset_DataSet4_2.DataSetDef = "DataSet4_2";
            this.dataset_DataSet4_2.SchemaComponent = this.schemaDef1;
            this.dataset_DataSet4_2.SchemaPersist = this.schemaDef1;
            this.dataset_DataSet4_2.BeforeGenerateSql += new C1.Data.GenerateSqlEventHandler(this.dataset_DataSet4_2_BeforeGenerateSql);
            // 
            // dataset_DataSet5
            // 
            this.dataset_DataSet5.DataSetDef = "DataSet5";
            this.dataset_DataSet5.SchemaComponent = this.schemaDef1;
            this.dataset_DataSet5.SchemaPersist = this.schemaDef1;
            this.dataset_DataSet5.BeforeGenerateSql += new C1.Data.GenerateSqlEventHandler(this.dataset_DataSet5_BeforeGenerateSql);            
            ((System.ComponentModel.ISupportInitialize)(this.schemaDef1)).EndInit();
        }
        #endregion
        /// <summary>
        /// Public so callers can reach the schema and its "Connection" connection; every logic
        /// object below shares this one schema.
        /// </summary>
        public C1SchemaDef schemaDef1;
        /// <summary>
        /// The table-logic objects only bind a table name to the schema; table_SQLSuppliers is the
        /// only one given an event handler.
        /// </summary>
        C1.Data.C1TableLogic table_SQLCityCountry;
        C1.Data.C1TableLogic table_SQLCustomerInfo;
        C1.Data.C1TableLogic table_SQLFilterByCountry;
        C1.Data.C1TableLogic table_SQLCountries;
        C1.Data.C1TableLogic table_SQLBestSellingProducts;
        C1.Data.C1TableLogic table_SQLSuppliers;
        /// <summary>
        /// Each dataset-logic object names a dataset definition in the schema and overrides SQL
        /// generation through its own handler.
        /// </summary>
        C1.Data.C1DataSetLogic dataset_DataSet1;
        C1.Data.C1DataSetLogic dataset_DataSet2;
        C1.Data.C1DataSetLogic dataset_DataSet3;
        C1.Data.C1DataSetLogic dataset_DataSet4_1;
        C1.Data.C1DataSetLogic dataset_DataSet4_2;

        
        /// <summary>
        /// Views other than SQLCityCountry fall through with Status unchanged, so the library
        /// generates their SQL itself.
        /// </summary>
        private void dataset_DataSet1_BeforeGenerateSql(object sender, C1.Data.GenerateSqlEventArgs e)
        {
            if ((e.TableView as C1.Data.SchemaObjects.BaseTable).Name == "SQLCityCountry")
            {
                // ORDER BY uses column positions, so rows sort by City, then by Country.
                e.Command = new OleDbCommand("SELECT DISTINCT City, Country FROM Customers ORDER BY 1, 2", (OleDbConnection)e.TableView.Diagram.Schema.Connections["Connection"].DbConnection);
                // Overridden makes the library run e.Command instead of the SQL it would build.
                e.Status = C1.Data.DataSetEventStatusEnum.Overridden;
                return;
            }
        }

        private void dataset_DataSet2_BeforeGenerateSql(object sender, C1.Data.GenerateSqlEventArgs e)
        {
            if ((e.TableView as C1.Data.SchemaObjects.BaseTable).Name == "SQLCustomerInfo")
            {
                // Joins in WHERE drop customers without orders. CCur(x/100)*100 rounds to cents,
                // because Currency keeps four decimals: 12.3456 becomes 0.123456, then 0.1235,
                // then 12.35. Rows sort by order count, then by order sum, both descending.
                e.Command = new OleDbCommand("SELECT Customers.CompanyName, Customers.Country, Customers.ContactName,\r\n   COUNT(Orders.OrderID) As [Order Count],\r\n   SUM(CCur(OD.UnitPrice*OD.Quantity*(1-OD.Discount)/100)*100) As [Order Sum]\r\nFROM Customers, Orders, [Order Details] OD\r\nWHERE Customers.CustomerID = Orders.CustomerID\r\n   AND\r\n   OD.OrderID = Orders.OrderID\r\nGROUP BY Customers.CompanyName, Customers.Country, Customers.ContactName\r\nORDER BY 4 DESC, 5 DESC", (OleDbConnection)e.TableView.Diagram.Schema.Connections["Connection"].DbConnection);
                e.Status = C1.Data.DataSetEventStatusEnum.Overridden;
                return;
            }
        }

        private void dataset_DataSet3_BeforeGenerateSql(object sender, C1.Data.GenerateSqlEventArgs e)
        {
            if ((e.TableView as C1.Data.SchemaObjects.BaseTable).Name == "SQLBestSellingProducts")
            {
                // NOT EXISTS keeps a product only if no product of the same supplier has a larger
                // sales sum, giving each supplier's top seller; products tied at the top each
                // appear. Products with no order details are dropped by the join.
                e.Command = new OleDbCommand("SELECT A.CompanyName, B.ProductName,\r\n   SUM(CCur(C.UnitPrice*C.Quantity*(1-C.Discount)/100)*100) AS [Order Sum]\r\nFROM  Suppliers A, Products B, [Order Details] C\r\nWHERE A.SupplierID = B.SupplierID AND B.ProductID = C.ProductID\r\n  AND\r\n  NOT EXISTS\r\n     (SELECT SUM(CCur(E.UnitPrice*E.Quantity*(1-E.Discount)/100)*100)\r\n\t  FROM  [Order Details] E\r\n\t  WHERE E.ProductID = B.ProductID\r\n\t  GROUP BY E.ProductID\r\n      HAVING SUM(CCur(E.UnitPrice*E.Quantity*(1-E.Discount)/100)*100) <\r\n        ANY  (SELECT SUM(CCur(F.UnitPrice*F.Quantity*(1-F.Discount)/100)*100)\r\n\t\t\t  FROM  Products U, [Order Details] F\r\n\t\t\t  WHERE U.SupplierID = A.SupplierID AND U.ProductID = F.ProductID\r\n\t\t\t  GROUP BY U.ProductID)) \r\nGROUP BY A.CompanyName, B.ProductName\r\nORDER BY 1 ", (OleDbConnection)e.TableView.Diagram.Schema.Connections["Connection"].DbConnection);
                e.Status = C1.Data.DataSetEventStatusEnum.Overridden;
                return;
            }
        }

        private void dataset_DataSet4_1_BeforeGenerateSql(object sender, C1.Data.GenerateSqlEventArgs e)
        {
            if ((e.TableView as C1.Data.SchemaObjects.BaseTable).Name == "SQLCountries")
            {
                // UNION drops duplicates, so a country found in both Suppliers and Customers
                // appears once.
                e.Command = new OleDbCommand("SELECT Country FROM Suppliers UNION SELECT Country FROM Customers ORDER BY 1", (OleDbConnection)e.TableView.Diagram.Schema.Connections["Connection"].DbConnection);
                e.Status = C1.Data.DataSetEventStatusEnum.Overridden;
                return;
            }
        }

        private void dataset_DataSet4_2_BeforeGenerateSql(object sender, C1.Data.GenerateSqlEventArgs e)
        {
            if ((e.TableView as C1.Data.SchemaObjects.BaseTable).Name == "SQLFilterByCountry")
            {
                // OLE DB binds ? placeholders by position, so the two parameters below are added
                // in placeholder order and both carry the same country.
                OleDbCommand cmd = new OleDbCommand("SELECT City, CompanyName, ContactName, 'Supplier' AS [Relationship] FROM Suppliers WHERE Suppliers.Country=? UNION SELECT City, CompanyName, ContactName, 'Customer' FROM Customers WHERE Customers.Country=? ORDER BY 1, 2, 3", (OleDbConnection)e.TableView.Diagram.Schema.Connections["Connection"].DbConnection);
                // The first filter condition supplies the country, so this view must be requested
                // with at least one condition; a null condition text is sent as an empty string
                // instead of null.
                cmd.Parameters.AddWithValue("SupplierCountry", e.Filter[0].ConditionText ?? string.Empty);
                cmd.Parameters.AddWithValue("CustomerCountry", e.Filter[0].ConditionText ?? string.Empty);
                e.Command = cmd;
                e.Status = C1.Data.DataSetEventStatusEnum.Overridden;
                return;
            }
        }
        /// <summary>
        /// Only Deleted, Added and Modified rows get custom commands; rows in any other state pass
        /// through unchanged.
        /// </summary>
        private void table_SQLSuppliers_BeforeUpdateRow(object sender, C1.Data.RowUpdateEventArgs e)
        {
            switch (e.Row.RowState)
            {
                // A supplier can be deleted only if none of its products appear in order details;
                // its products are then deleted first. Example: three products with no order items
                // removes the products, then the supplier; any order item cancels the delete.
                case C1.Data.DataRowStateEnum.Deleted:
                    {
                        C1.Data.SchemaObjects.Connection conn = this.schemaDef1.Schema.Connections["Connection"];

                        // Check related Products using SupplierID
                        OleDbCommand cmd = new OleDbCommand("SELECT COUNT(*) As [Product Count] FROM Products WHERE SupplierID=?", (OleDbConnection)conn.DbConnection);
                        // A command on a connection with a pending transaction must carry that
                        // transaction, or executing it fails.
                        cmd.Transaction = (OleDbTransaction)conn.DbTransaction;
                        // The Original version holds the key as it was read from the database, so
                        // the lookup still works for a row marked deleted.
                        cmd.Parameters.Add("SupplierID_OriginalValue", e.Row["SupplierID", C1.Data.DataRowVersionEnum.Original]);
                        int productCount;
                        // COUNT(*) always returns exactly one row, so a single Read is enough; the
                        // unboxing cast requires the provider to return an Int32.
                        using (OleDbDataReader reader = cmd.ExecuteReader())
                        {
                            // Advance to first row
                            reader.Read();
                            // Retrieve relationship row count
                            productCount = (int)reader["Product Count"];
                        }

                        // If there are related child table rows
                        if (productCount > 0)
                        {
                            // Check related Order Details using SupplierID
                            cmd = new OleDbCommand("SELECT COUNT([Order Details].ProductID) As [Item Count] FROM Products, [Order Details] WHERE Products.SupplierID=? AND [Order Details].ProductID=Products.ProductID", (OleDbConnection)conn.DbConnection);
                            cmd.Transaction = (OleDbTransaction)conn.DbTransaction;
                            cmd.Parameters.Add("SupplierID_OriginalValue", e.Row["SupplierID", C1.Data.DataRowVersionEnum.Original]);
                            // The same single-row COUNT pattern as above, now counting order items
                            // across all of the supplier's products.
                            using (OleDbDataReader reader = cmd.ExecuteReader())
                            {
                                // Advance to first row
                                reader.Read();
                                // Retrieve relationship row count
                                int orderDetailCount = (int)reader["Item Count"];

                                // If there are related child table rows
                                if (orderDetailCount > 0)
                                // Cancel rule
                                {
                                    // Canceling keeps the supplier row; break leaves the switch
                                    // before DeleteCommand is set, and the using block still
                                    // disposes the reader.
                                    e.Status = C1.Data.RowEventStatusEnum.Canceled;
                                    break;
                                }
                                else
                                // Set up child rule
                                {
                                    // Runs immediately inside the transaction, so the products are
                                    // gone before the supplier delete below runs.
                                    cmd = new OleDbCommand("DELETE FROM Products WHERE SupplierID=?", (OleDbConnection)conn.DbConnection);
                                    cmd.Transaction = (OleDbTransaction)conn.DbTransaction;
                                    cmd.Parameters.Add("SupplierID_OriginalValue", e.Row["SupplierID", C1.Data.DataRowVersionEnum.Original]);
                                    cmd.ExecuteNonQuery();
                                }
                            }
                        }
                        // Reached when the supplier has no products, or after its products were
                        // deleted; the library runs this as the row's delete.
                        OleDbCommand cmdDelete = new OleDbCommand("DELETE FROM Suppliers WHERE SupplierID=?", (OleDbConnection)conn.DbConnection);
                        e.DeleteCommand = cmdDelete;
                        cmdDelete.Parameters.Add("SupplierID_OriginalValue", e.Row["SupplierID", C1.Data.DataRowVersionEnum.Original]);
                        break;
                    }
                // The INSERT leaves out SupplierID, so the row is reselected by its inserted
                // values to learn the key the database assigned.
                case C1.Data.DataRowStateEnum.Added:
                    {
                        OleDbConnection conn = (OleDbConnection)this.schemaDef1.Schema.Connections["Connection"].DbConnection;
                        OleDbCommand cmdInsert = new OleDbCommand("INSERT INTO Suppliers (CompanyName, ContactName, City, Country, Phone) VALUES (?, ?, ?, ?, ?)", conn);
                        e.InsertCommand = cmdInsert;
                        cmdInsert.Parameters.Add("CompanyName_NewValue", e.Row["CompanyName"]);
                        cmdInsert.Parameters.Add("ContactName_NewValue", e.Row["ContactName"]);
                        cmdInsert.Parameters.Add("City_NewValue", e.Row["City"]);
                        cmdInsert.Parameters.Add("Country_NewValue", e.Row["Country"]);
                        cmdInsert.Parameters.Add("Phone_NewValue", e.Row["Phone"]);
                        // Get SELECT statement to reselect inserted row
                        string strSelect = "SELECT CompanyName, ContactName, City, Country, Phone, SupplierID FROM Suppliers WHERE CompanyName=?";
                        // Conditions are added only for non-null columns, since "= ?" never
                        // matches a NULL in SQL. Example: null ContactName and Phone give "WHERE
                        // CompanyName=? AND City=? AND Country=?".
                        DataObjects.SQLSuppliersRow rowNew = DataObjects.SQLSuppliersRow.Obj(e.Row);
                        if (!rowNew.IsContactNameNull()) strSelect += " AND ContactName=?";
                        if (!rowNew.IsCityNull()) strSelect += " AND City=?";
                        if (!rowNew.IsCountryNull()) strSelect += " AND Country=?";
                        if (!rowNew.IsPhoneNull()) strSelect += " AND Phone=?";
                        OleDbCommand cmdSelect = new OleDbCommand(strSelect, conn);
                        e.SelectCommand = cmdSelect;
                        // Parameters are added under the same null checks and in the same order as
                        // the conditions, keeping positional binding aligned.
                        cmdSelect.Parameters.Add("CompanyName_NewValue", e.Row["CompanyName"]);
                        if (!rowNew.IsContactNameNull()) cmdSelect.Parameters.Add("ContactName_NewValue", e.Row["ContactName"]);
                        if (!rowNew.IsCityNull()) cmdSelect.Parameters.Add("City_NewValue", e.Row["City"]);
                        if (!rowNew.IsCountryNull()) cmdSelect.Parameters.Add("Country_NewValue", e.Row["Country"]);
                        if (!rowNew.IsPhoneNull()) cmdSelect.Parameters.Add("Phone_NewValue", e.Row["Phone"]);
                        break;
                    }
                // Every editable column is rewritten, whether or not it changed.
                case C1.Data.DataRowStateEnum.Modified:
                    {
                        OleDbConnection conn = (OleDbConnection)this.schemaDef1.Schema.Connections["Connection"].DbConnection;
                        OleDbCommand cmdUpdate = new OleDbCommand("UPDATE Suppliers SET CompanyName=?, ContactName=?, City=?, Country=?, Phone=? WHERE SupplierID=?", conn);
                        e.UpdateCommand = cmdUpdate;
                        cmdUpdate.Parameters.Add("CompanyName_NewValue", e.Row["CompanyName"]);
                        cmdUpdate.Parameters.Add("ContactName_NewValue", e.Row["ContactName"]);
                        cmdUpdate.Parameters.Add("City_NewValue", e.Row["City"]);
                        cmdUpdate.Parameters.Add("Country_NewValue", e.Row["Country"]);
                        cmdUpdate.Parameters.Add("Phone_NewValue", e.Row["Phone"]);
                        // The original key finds the stored row even if SupplierID changed in
                        // memory; the UPDATE leaves SupplierID as it is, so the reselect uses it too.
                        cmdUpdate.Parameters.Add("SupplierID_OriginalValue", e.Row["SupplierID", C1.Data.DataRowVersionEnum.Original]);
                        // The reselect refreshes the row with the values now stored in the
                        // database.
                        OleDbCommand cmdSelect = new OleDbCommand("SELECT CompanyName, ContactName, City, Country, Phone, SupplierID FROM Suppliers WHERE SupplierID=?", conn);
                        e.SelectCommand = cmdSelect;
                        cmdSelect.Parameters.Add("SupplierID_OriginalValue", e.Row["SupplierID", C1.Data.DataRowVersionEnum.Original]);
                        break;
                    }
            }
        }
        C1.Data.C1DataSetLogic dataset_DataSet5;
        /// <summary>
        /// Supplies the supplier list, sorted by company name, with the same columns the insert and
        /// update reselects return.
        /// </summary>
        private void dataset_DataSet5_BeforeGenerateSql(object sender, C1.Data.GenerateSqlEventArgs e)
        {
            if ((e.TableView as C1.Data.SchemaObjects.BaseTable).Name == "SQLSuppliers")
            {
                e.Command = new OleDbCommand("SELECT CompanyName, ContactName, City, Country, Phone, SupplierID FROM Suppliers ORDER BY CompanyName", (OleDbConnection)e.TableView.Diagram.Schema.Connections["Connection"].DbConnection);
                e.Status = C1.Data.DataSetEventStatusEnum.Overridden;
                return;
            }
        }
    }
}
