// Stand-in for C1.Data's RemoteDataService: a web service that fills and updates the dataset
// definitions of a data library for remote clients. The data library is the component in the
// derived service's own assembly that has a public C1SchemaDef field.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Web.Services;
using C1.Data.SchemaObjects;

namespace C1.Data
{
    public class RemoteDataService : WebService
    {
        readonly C1SchemaDef schemaDef;

        public RemoteDataService()
        {
            FieldInfo field = GetType().Assembly.GetTypes().Where(type => typeof(Component).IsAssignableFrom(type))
                .SelectMany(type => type.GetFields()).First(f => f.FieldType == typeof(C1SchemaDef));
            schemaDef = (C1SchemaDef)field.GetValue(Activator.CreateInstance(field.DeclaringType));
        }

        Connection[] Connections => schemaDef.Schema.Connections.Values.ToArray();

        /// <summary>
        /// Fills each table view of the dataset definition with the command that its dataset
        /// logic's BeforeGenerateSql handler overrides the SQL with; the condition is the filter's.
        /// </summary>
        [WebMethod]
        public DataSet Fill(string dataSetDef, string condition)
        {
            var result = new DataSet(dataSetDef);
            C1DataSetLogic logic = schemaDef.Logics.OfType<C1DataSetLogic>().FirstOrDefault(l => l.DataSetDef == dataSetDef);
            foreach (Connection connection in Connections) connection.DbConnection.Open();
            try
            {
                foreach (TableView view in schemaDef.Schema.DataSetDefs[dataSetDef].TableViews)
                {
                    var e = new GenerateSqlEventArgs(view, condition);
                    logic?.OnBeforeGenerateSql(e);
                    if (e.Status != DataSetEventStatusEnum.Overridden) continue;
                    DataTable table = result.Tables.Add(view.Name);
                    using (OleDbDataReader reader = e.Command.ExecuteReader())
                    {
                        for (int i = 0; i < reader.FieldCount; i++) table.Columns.Add(reader.GetName(i), reader.GetFieldType(i));
                        while (reader.Read()) table.Rows.Add(Enumerable.Range(0, reader.FieldCount).Select(i => reader[i]).ToArray());
                    }
                }
            }
            finally
            {
                foreach (Connection connection in Connections) connection.DbConnection.Close();
            }
            result.AcceptChanges();
            return result;
        }

        /// <summary>
        /// Saves the changed rows in one transaction, each with the commands that its table
        /// logic's BeforeUpdateRow handler sets; a cancelled row's changes are rejected. Returns
        /// the changes with the values that the database gave.
        /// </summary>
        [WebMethod]
        public DataSet Update(string dataSetDef, DataSet changes)
        {
            foreach (Connection connection in Connections)
            {
                connection.DbConnection.Open();
                connection.DbTransaction = connection.DbConnection.BeginTransaction();
            }
            try
            {
                foreach (DataTable table in changes.Tables)
                {
                    C1TableLogic logic = schemaDef.Logics.OfType<C1TableLogic>().FirstOrDefault(l => l.Table == table.TableName);
                    foreach (DataRow row in table.Rows.Cast<DataRow>().Where(row => row.RowState != DataRowState.Unchanged).ToList())
                        UpdateRow(logic, row);
                }
                foreach (Connection connection in Connections) connection.DbTransaction.Commit();
            }
            catch
            {
                foreach (Connection connection in Connections) connection.DbTransaction.Rollback();
                throw;
            }
            finally
            {
                foreach (Connection connection in Connections)
                {
                    connection.DbTransaction = null;
                    connection.DbConnection.Close();
                }
            }
            return changes;
        }

        static void UpdateRow(C1TableLogic logic, DataRow row)
        {
            var e = new RowUpdateEventArgs(new C1DataRow(row));
            logic?.OnBeforeUpdateRow(e);
            if (e.Status == RowEventStatusEnum.Canceled)
            {
                row.RejectChanges();
                return;
            }
            OleDbCommand command = row.RowState == DataRowState.Added ? e.InsertCommand : row.RowState == DataRowState.Modified ? e.UpdateCommand : e.DeleteCommand;
            command?.ExecuteNonQuery();
            if (e.SelectCommand == null) return;
            using (OleDbDataReader reader = e.SelectCommand.ExecuteReader())
                if (reader.Read())
                    for (int i = 0; i < reader.FieldCount; i++) row[reader.GetName(i)] = reader[i];
        }
    }
}
