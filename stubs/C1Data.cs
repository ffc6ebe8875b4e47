// Stand-in for the members of the C1.Data library that DataLibrary calls: the library is commercial
// and no registry serves it. The schema is the stand-in's own plain XML; the connections are the
// OleDb stand-in's (OleDb.cs).
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.OleDb;
using System.Drawing;
using System.Resources;
using System.Xml.Linq;

namespace C1.Data
{
    public class C1SchemaDef : Component, ISupportInitialize
    {
        /// <summary>The table and dataset logics that name this schema as their SchemaComponent.</summary>
        internal readonly List<C1SchemaLogic> Logics = new List<C1SchemaLogic>();

        public Image DummyImage { get; set; }

        public string SerializedSchemaXML { get; set; }

        public SchemaObjects.Schema Schema { get; private set; }

        public string GetSchemaFromResources(ResourceManager resources, string name, object component) => resources.GetString(name + ".SerializedSchemaXML");

        public void BeginInit() { }

        public void EndInit() => Schema = new SchemaObjects.Schema(XElement.Parse(SerializedSchemaXML));
    }

    public abstract class C1SchemaLogic : Component
    {
        C1SchemaDef schemaComponent;

        public C1SchemaDef SchemaComponent
        {
            get => schemaComponent;
            set { schemaComponent = value; value.Logics.Add(this); }
        }

        public C1SchemaDef SchemaPersist { get; set; }
    }

    public class C1TableLogic : C1SchemaLogic
    {
        public string Table { get; set; }

        public event RowUpdateEventHandler BeforeUpdateRow;

        internal void OnBeforeUpdateRow(RowUpdateEventArgs e) => BeforeUpdateRow?.Invoke(this, e);
    }

    public class C1DataSetLogic : C1SchemaLogic
    {
        public string DataSetDef { get; set; }

        public event GenerateSqlEventHandler BeforeGenerateSql;

        internal void OnBeforeGenerateSql(GenerateSqlEventArgs e) => BeforeGenerateSql?.Invoke(this, e);
    }

    public delegate void GenerateSqlEventHandler(object sender, GenerateSqlEventArgs e);

    public class GenerateSqlEventArgs : EventArgs
    {
        internal GenerateSqlEventArgs(SchemaObjects.TableView tableView, string condition)
        {
            TableView = tableView;
            Filter = new List<FilterCondition> { new FilterCondition { ConditionText = condition } };
        }

        public SchemaObjects.TableView TableView { get; }

        public List<FilterCondition> Filter { get; }

        public OleDbCommand Command { get; set; }

        public DataSetEventStatusEnum Status { get; set; }
    }

    public class FilterCondition
    {
        public string ConditionText { get; internal set; }
    }

    public enum DataSetEventStatusEnum { Continue, Overridden }

    public delegate void RowUpdateEventHandler(object sender, RowUpdateEventArgs e);

    public class RowUpdateEventArgs : EventArgs
    {
        internal RowUpdateEventArgs(C1DataRow row) => Row = row;

        public C1DataRow Row { get; }

        public RowEventStatusEnum Status { get; set; }

        public OleDbCommand InsertCommand { get; set; }

        public OleDbCommand UpdateCommand { get; set; }

        public OleDbCommand DeleteCommand { get; set; }

        /// <summary>Reselects the saved row; its values are copied into the row.</summary>
        public OleDbCommand SelectCommand { get; set; }
    }

    public enum RowEventStatusEnum { Continue, Canceled }

    public enum DataRowStateEnum
    {
        Added = DataRowState.Added,
        Deleted = DataRowState.Deleted,
        Modified = DataRowState.Modified
    }

    public enum DataRowVersionEnum
    {
        Original = DataRowVersion.Original
    }

    public class C1DataRow
    {
        readonly DataRow row;

        internal C1DataRow(DataRow row) => this.row = row;

        public DataRowStateEnum RowState => (DataRowStateEnum)row.RowState;

        public object this[string column] => row[column];

        public object this[string column, DataRowVersionEnum version] => row[column, (DataRowVersion)version];
    }
}

namespace C1.Data.SchemaObjects
{
    /// <summary>Read from &lt;Schema&gt; holding &lt;Connection Name ConnectionString&gt; and
    /// &lt;DataSetDef Name&gt; elements, each with its &lt;TableView Name&gt; elements.</summary>
    public class Schema
    {
        internal Schema(XElement xml)
        {
            foreach (XElement connection in xml.Elements("Connection"))
                Connections.Add((string)connection.Attribute("Name"), new Connection(new OleDbConnection((string)connection.Attribute("ConnectionString"))));
            foreach (XElement dataSetDef in xml.Elements("DataSetDef"))
                DataSetDefs.Add((string)dataSetDef.Attribute("Name"), new DataSetDef(this, dataSetDef));
        }

        public Dictionary<string, Connection> Connections { get; } = new Dictionary<string, Connection>();

        internal Dictionary<string, DataSetDef> DataSetDefs { get; } = new Dictionary<string, DataSetDef>();
    }

    public class Connection
    {
        internal Connection(OleDbConnection dbConnection) => DbConnection = dbConnection;

        public OleDbConnection DbConnection { get; }

        /// <summary>The pending transaction of an update, else null.</summary>
        public OleDbTransaction DbTransaction { get; internal set; }
    }

    public class DataSetDef
    {
        internal DataSetDef(Schema schema, XElement xml)
        {
            Schema = schema;
            foreach (XElement tableView in xml.Elements("TableView"))
                TableViews.Add(new TableView((string)tableView.Attribute("Name"), this));
        }

        public Schema Schema { get; }

        internal List<TableView> TableViews { get; } = new List<TableView>();
    }

    public class BaseTable
    {
        internal BaseTable(string name) => Name = name;

        public string Name { get; }
    }

    /// <summary>A dataset definition's view of the schema table of the same name.</summary>
    public class TableView : BaseTable
    {
        internal TableView(string name, DataSetDef diagram) : base(name) => Diagram = diagram;

        public DataSetDef Diagram { get; }
    }
}
