/*
 * Runs RemoteService's Fill and Update web methods against the sample database and checks the rows
 * they return or store. Each check compares rows flattened to strings by Rows from the first table
 * of a DataSet. The update tests then refill DataSet5 through Suppliers to see what the database
 * kept. Because the constructor removes the database file, the service rebuilds it from Nwind.sql
 * on its next open, so no test depends on another.
 */
using System;
using System.Data;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Web.Services.Description;
using DataLibrary;
using Xunit;

public class RemoteServiceTests
{
    readonly RemoteService service = new RemoteService();

    /// <summary>Each test starts from Nwind.sql, whatever an earlier test changed.</summary>
    public RemoteServiceTests()
    {
        File.Delete(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Nwind.mdb"));
    }

    static string[] Rows(DataSet data)
    {
        // Convert.ToString turns DBNull into an empty string, so a null column shows as an empty
        // field, as in "Echo Farms||Oslo". The invariant culture writes decimals such as 9.49 with
        // a point whatever the machine's locale.
        return data.Tables[0].Rows.Cast<DataRow>()
            .Select(row => string.Join("|", row.ItemArray.Select(value => Convert.ToString(value, CultureInfo.InvariantCulture)))).ToArray();
    }

    string[] Suppliers()
    {
        return Rows(service.Fill("DataSet5", null));
    }

    [Fact]
    public void FillDataSet1GivesDistinctCustomerCitiesSorted()
    {
        Assert.Equal(new[] { "Berlin|Germany", "Boston|USA", "Madrid|Spain", "Paris|France" }, Rows(service.Fill("DataSet1", null)));
    }

    [Fact]
    public void FillDataSet2CountsOrderLinesAndSumsRoundedLineTotals()
    {
        Assert.Equal(new[] { "Alfa Market|Germany|Maria Alt|3|70", "Dune Traders|Germany|Tom Dune|1|25", "Bon Appetit|France|Luc Bon|1|10", "East Deli|USA|Kim Lee|1|9.49" },
            Rows(service.Fill("DataSet2", null)));
    }

    [Fact]
    public void FillDataSet3GivesEachSuppliersBestSellersWithTies()
    {
        // The rows are sorted before comparing, so the order in which tied best sellers come back
        // does not matter.
        Assert.Equal(new[] { "Alpine Foods|Apple Cider|30", "Alpine Foods|Rye Bread|30", "Baltic Fish|Herring|29.49" },
            Rows(service.Fill("DataSet3", null)).OrderBy(row => row));
    }

    [Fact]
    public void FillDataSet4_1GivesEveryCountryOnce()
    {
        Assert.Equal(new[] { "France", "Germany", "Spain", "Sweden", "USA" }, Rows(service.Fill("DataSet4_1", null)));
    }

    [Fact]
    public void FillDataSet4_2FiltersByTheConditionAndGivesNoRowsWithoutOne()
    {
        Assert.Equal(new[] { "Berlin|Alfa Market|Maria Alt|Customer", "Berlin|Alpine Foods|Anna Berg|Supplier", "Berlin|Dune Traders|Tom Dune|Customer" },
            Rows(service.Fill("DataSet4_2", "Germany")));
        // With a null condition the filter's ConditionText is null, and the dataset must then come
        // back empty rather than holding every row.
        Assert.Empty(Rows(service.Fill("DataSet4_2", null)));
    }

    [Fact]
    public void FillDataSet5GivesSuppliersByName()
    {
        Assert.Equal(new[] { "Alpine Foods|Anna Berg|Berlin|Germany|030-5550101|1", "Baltic Fish|Bo Lind|Stockholm|Sweden|08-5550102|2",
            "Corner Mill|Carl Moss|Lyon|France|04-5550103|3", "Delta Spices|Dina Roy|Madrid|Spain|91-5550104|4" }, Suppliers());
    }

    [Fact]
    public void UpdateInsertsAnAddedSupplierAndReadsBackItsNewId()
    {
        DataSet data = service.Fill("DataSet5", null);
        // The five values fill the first five columns in order and leave SupplierID, the sixth,
        // empty. Update's reselect then gives it 5, one past the four seeded suppliers.
        data.Tables[0].Rows.Add("Echo Farms", null, "Oslo", "Norway", "22-5550105");
        DataSet result = service.Update("DataSet5", data.GetChanges());
        Assert.Equal(5, result.Tables[0].Rows[0]["SupplierID"]);
        Assert.Contains("Echo Farms||Oslo|Norway|22-5550105|5", Suppliers());
    }

    [Fact]
    public void UpdateSavesAChangedSupplier()
    {
        DataSet data = service.Fill("DataSet5", null);
        data.Tables[0].Rows[1]["City"] = "Gothenburg";
        data.Tables[0].Rows[1]["SupplierID"] = 3;
        DataSet result = service.Update("DataSet5", data.GetChanges());
        // SupplierID is not saved: the reselect by the original key gives back the stored row.
        Assert.Equal("Baltic Fish|Bo Lind|Gothenburg|Sweden|08-5550102|2", Rows(result)[0]);
        Assert.Contains("Baltic Fish|Bo Lind|Gothenburg|Sweden|08-5550102|2", Suppliers());
    }

    [Fact]
    public void UpdateDeletesSuppliersUnlessTheirProductsHaveOrderLines()
    {
        DataSet data = service.Fill("DataSet5", null);
        foreach (int index in new[] { 0, 2, 3 }) data.Tables[0].Rows[index].Delete();
        DataSet result = service.Update("DataSet5", data.GetChanges());
        // Alpine Foods is cancelled and comes back; Corner Mill's product is deleted first, as
        // the database's foreign key demands; Delta Spices has no products.
        Assert.Equal(DataRowState.Unchanged, result.Tables[0].Rows[0].RowState);
        Assert.Equal(new[] { "Alpine Foods|Anna Berg|Berlin|Germany|030-5550101|1", "Baltic Fish|Bo Lind|Stockholm|Sweden|08-5550102|2" }, Suppliers());
        // DataSet3 still lists two Alpine Foods best sellers, so the cancelled delete left that
        // supplier's products in place too.
        Assert.Equal(2, Rows(service.Fill("DataSet3", null)).Count(row => row.StartsWith("Alpine Foods|")));
    }

    [Fact]
    public void UpdateRollsBackEveryRowWhenOneFails()
    {
        DataSet data = service.Fill("DataSet5", null);
        data.Tables[0].Rows[2].Delete();
        // The added row sets only its second column, and Update must throw on it. The count of
        // four afterwards shows that the Corner Mill delete in the same transaction was rolled
        // back with it.
        data.Tables[0].Rows.Add(null, "No Name");
        Assert.ThrowsAny<Exception>(() => service.Update("DataSet5", data.GetChanges()));
        Assert.Equal(4, Suppliers().Length);
    }

    [Fact]
    public void ServesFillAndUpdateAsWebMethods()
    {
        // The reflector builds the service description from the type alone, and the URL only names
        // the service's location. The operations of its port type show which methods are served.
        var reflector = new ServiceDescriptionReflector();
        reflector.Reflect(typeof(RemoteService), "http://localhost/RemoteService.asmx");
        Assert.Equal(new[] { "Fill", "Update" }, reflector.ServiceDescriptions[0].PortTypes[0].Operations.Cast<Operation>().Select(operation => operation.Name));
    }
}
