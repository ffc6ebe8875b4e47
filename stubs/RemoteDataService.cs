// Stand-in for C1.Data's RemoteDataService: a web service that fills and updates the dataset
// definitions of a data library for remote clients. The data library is the component in the
// derived service's own assembly that has a public C1SchemaDef field.
using System;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Linq;
using System.Web.Services;
using C1.Data.SchemaObjects;

namespace C1.Data
{
    public class RemoteDataService : WebService
    {
        readonly C1SchemaDef schemaDef;

        public RemoteDataService()
        {
            Type library = GetType().Assembly.GetTypes().First(type => typeof(Component).IsAssignableFrom(type) && type.GetFields().Any(field => field.FieldType == typeof(C1SchemaDef)));
            schemaDef = (C1SchemaDef)library.GetFields().First(field => field.FieldType == typeof(C1SchemaDef)).GetValue(Activator.CreateInstance(library));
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
    }
}
