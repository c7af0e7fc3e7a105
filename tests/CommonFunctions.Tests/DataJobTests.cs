using System.Data;
using System.Linq;
using System.Web.UI.WebControls;
using Xunit;

namespace Common.Tests
{
    /// <summary>
    /// Each job as a page calls it: its config, DBConnection, SqlClient, the SQL Server stand-in
    /// and MariaDB with tests/testdata.sql, which stubs/start.sh loads anew before each run. The
    /// tests of one class run one at a time; those that delete use rows that no other reads.
    /// </summary>
    public class DataJobTests
    {
        /// <summary>
        /// xUnit makes a new instance of the class for each test, so each test gets its own
        /// CommonFunctions.
        /// </summary>
        private readonly CommonFunctions common = new CommonFunctions();

        /// <summary>
        /// Joins the cells of each row of the first table with spaces and the rows with ', '. Rows
        /// (BOM, Mumbai, IN) and (DEL, Delhi, IN) give 'BOM Mumbai IN, DEL Delhi IN', and an empty
        /// table gives an empty string.
        /// </summary>
        private static string Rows(DataSet dataSet)
        {
            return string.Join(", ", dataSet.Tables[0].Rows.Cast<DataRow>().Select(row => string.Join(" ", row.ItemArray)));
        }

        /// <summary>
        /// Writes each item as Text=Value, so a city item reads 'Mumbai=BOM'. Attributes such as
        /// Title are left out, which is why the zone test builds its own line.
        /// </summary>
        private static string Items(ListControl list)
        {
            return string.Join(", ", list.Items.Cast<ListItem>().Select(item => item.Text + "=" + item.Value));
        }

        /// <summary>
        /// Counts the Country rows with that code through FetchTableWithCondition: 0 after a delete
        /// went through, 1 while the row is still there.
        /// </summary>
        private int CountryRows(string code)
        {
            return common.FetchTableWithCondition("Country", "CountryCode", code).Tables[0].Rows.Count;
        }

        [Fact]
        public void GetNewAutoGenCodeGivesANewCodeEachCallAndNullForAnUnknownField()
        {
            // Each call hands out the next code and keeps the advance, so INV8 holds only on
            // freshly loaded data and the second call must give INV9. An unknown field gives null
            // rather than throwing.
            Assert.Equal("INV8", common.GetNewAutoGenCode("InvoiceNo"));
            Assert.Equal("INV9", common.GetNewAutoGenCode("InvoiceNo"));
            Assert.Null(common.GetNewAutoGenCode("NoSuchField"));
        }

        [Fact]
        public void FetchCategoriesSubCategoriesAndSlabs()
        {
            Assert.Equal("C01 Books, C02 Music", Rows(common.FetchCategory()));
            Assert.Equal("S01 Novels, S02 Jazz", Rows(common.FetchSubCategory()));
            Assert.Equal("L01 Up to 100, L02 Above 100", Rows(common.FetchSlabSubCategory()));
        }

        [Fact]
        public void FetchUsersForAnEvent()
        {
            Assert.Equal("1 Asha asha@example.com, 2 Ben ben@example.com", Rows(common.FetchUsersForAnEvent("EV1")));
        }

        [Fact]
        public void FetchTableWithNoneOneAndTwoConditions()
        {
            Assert.Equal("1 Admin, 2 Editor, 3 Viewer", Rows(common.FetchTable("Role")));
            // A single condition is an equality on one column: the three Indian cities come back
            // and none of the US ones.
            Assert.Equal("BOM Mumbai IN, DEL Delhi IN, PNQ Pune IN", Rows(common.FetchTableWithCondition("City", "CountryCode", "IN")));
            // Both conditions must hold, which leaves out East (Mainland but US, as the zone test
            // shows) and the Islands zone.
            Assert.Equal("N North Delhi and the hills Mainland IN, S South Chennai and the coast Mainland IN",
                Rows(common.FetchTableWithDuobleCondition("Zone", "Region", "Mainland", "CountryCode", "IN")));
        }

        [Fact]
        public void FetchDatasetsWithAnInClause()
        {
            Assert.Equal("C01 Books, C02 Music", Rows(common.FetchDatasetWithINClause("Category", "CategoryCode", "C01,C02")));
            Assert.Equal("S01 Novels C01, S02 Jazz C02", Rows(common.FetchDatasetWithINClause2("SubCategory", "CategoryCode", "C01,C02")));
            // The IN list is one comma-separated string. NYC is in it but fails the CountryCode
            // condition, so only BOM and DEL come back.
            Assert.Equal("BOM Mumbai IN, DEL Delhi IN",
                Rows(common.FetchDatasetWithINClauseDoubleCond("City", "CountryCode", "IN", "CityCode", "BOM,DEL,NYC")));
        }

        [Fact]
        public void PopulateDatasetsWithAnInClause()
        {
            // Each returns only the asked columns, in the order the field arguments give: just the
            // names first, then name and code.
            Assert.Equal("Mumbai, New York", Rows(common.PopulateCheckBoxListWithINClause("CityName", "City", "CityCode", "BOM,NYC")));
            Assert.Equal("Mumbai BOM, San Francisco SFO", Rows(common.PopulateDatasetWithINClause("CityName", "CityCode", "City", "CityCode", "BOM,SFO")));
        }

        [Fact]
        public void FillCheckBoxListWithINClauseBindsAndReturnsTheRows()
        {
            var list = new CheckBoxList();

            // Binds the list and also returns the rows it bound, so one call serves both the
            // control and any further use of the data.
            DataSet rows = common.FillCheckBoxListWithINClause("UserName", "UserID", "Users", "UserID", "1,3", list);

            Assert.Equal("Asha 1, Chen 3", Rows(rows));
            Assert.Equal("Asha=1, Chen=3", Items(list));
        }

        [Fact]
        public void SearchAdministrationWithAndWithoutACountry()
        {
            // An empty country searches all countries. 'e' matches anywhere in the name, so Mumbai
            // and San Francisco drop out while Delhi, New York and Pune stay.
            Assert.Equal("DEL Delhi IN, NYC New York US, PNQ Pune IN", Rows(common.SearchAdministration("City", "CityName", "e", "")));
            Assert.Equal("DEL Delhi IN, PNQ Pune IN", Rows(common.SearchAdministration("City", "CityName", "e", "IN")));
        }

        [Fact]
        public void DeleteAdministrationReportsDeletedAndReferredCodes()
        {
            // The answer is the deleted codes, then ';', then the codes still referred to by other
            // rows. A half with no codes reads 'A', as when FR and JP both go.
            Assert.Equal("FR,JP Deleted Successfully.;A", common.DeleteAdministration("Country", "CountryCode", new[] { "FR", "JP" }, "", ""));
            Assert.Equal(0, CountryRows("FR") + CountryRows("JP"));

            // IN is referred to by other rows, so it stays while DE goes in the same call.
            Assert.Equal("DE Deleted Successfully.;IN Cannot Be Deleted.", common.DeleteAdministration("Country", "CountryCode", new[] { "DE", "IN" }, "", ""));
            Assert.Equal("A;US Cannot Be Deleted.", common.DeleteAdministration("Country", "CountryCode", new[] { "US" }, "", ""));
        }

        [Fact]
        public void DeleteAdministrationStopsAtABlankCode()
        {
            // Codes are taken in order until the first blank one: IT goes, ES after the blank is
            // never tried and stays, and a blank first code gives null.
            Assert.Equal("IT Deleted Successfully.;A", common.DeleteAdministration("Country", "CountryCode", new[] { "IT", "", "ES" }, "", ""));
            Assert.Equal(1, CountryRows("ES"));
            Assert.Null(common.DeleteAdministration("Country", "CountryCode", new[] { "", "ES" }, "", ""));
        }

        [Fact]
        public void DeleteAdministrationWithASecondFieldDeletesOnlyRowsThatMatchBoth()
        {
            // CHI exists only with CountryCode US, so with IN nothing matches and the row stays.
            // The return value is not checked here.
            common.DeleteAdministration("City", "CityCode", new[] { "CHI" }, "CountryCode", "IN");
            Assert.Single(common.FetchTableWithCondition("City", "CityCode", "CHI").Tables[0].Rows);

            Assert.Equal("CHI Deleted Successfully.;A", common.DeleteAdministration("City", "CityCode", new[] { "CHI" }, "CountryCode", "US"));
            Assert.Empty(common.FetchTableWithCondition("City", "CityCode", "CHI").Tables[0].Rows);
        }

        [Fact]
        public void DeleteReportsDeletedReferredAndFailed()
        {
            // Delete reports with fixed messages for success and for a row still in use. Any other
            // failure, such as an unknown table, also comes back as a message rather than an
            // exception.
            Assert.Equal("Record deleted successfully.", common.Delete("CountryCode", "BR", "Country"));
            Assert.Equal(0, CountryRows("BR"));
            Assert.Equal("Record is in use by other records and cannot be deleted.", common.Delete("CountryCode", "US", "Country"));
            Assert.Equal(1, CountryRows("US"));
            Assert.Equal("Delete Operation Failed.", common.Delete("CountryCode", "US", "NoSuchTable"));
        }

        [Fact]
        public void PopulateRecordsPutsTheSelectOneItemFirst()
        {
            var list = new DropDownList();
            // The stale item is gone afterwards, so the list is cleared before binding. The
            // placeholder with value 0 comes first, and the cities follow in code order BOM, DEL,
            // PNQ, not by name.
            list.Items.Add("stale");

            common.PopulateRecords("City", "CityName", "CityCode", "IN", list);

            Assert.Equal("<-- Select One -->=0, Mumbai=BOM, Delhi=DEL, Pune=PNQ", Items(list));
        }

        [Fact]
        public void PopulateAllRecordsAndWithConditions()
        {
            var all = new DropDownList();
            var one = new DropDownList();
            var two = new DropDownList();

            common.PopulateAllRecords("Role", "RoleName", "RoleID", all);
            common.PopulateRecordsWithCondition("Zone", "ZoneName", "ZoneCode", "Region", "Mainland", one);
            // PopulateRecordsWithDoubleCondition is static, unlike the other jobs, so it is called
            // on the class.
            CommonFunctions.PopulateRecordsWithDoubleCondition("Zone", "ZoneName", "ZoneCode", "Region", "Mainland", "CountryCode", "IN", two);

            Assert.Equal("<-- Select One -->=0, Admin=1, Editor=2, Viewer=3", Items(all));
            Assert.Equal("<-- Select One -->=0, East=E, North=N, South=S", Items(one));
            Assert.Equal("<-- Select One -->=0, North=N, South=S", Items(two));
        }

        [Fact]
        public void PopulateCheckBoxAndRadioButtonLists()
        {
            var checkBoxes = new CheckBoxList();
            var radioButtons = new RadioButtonList();
            var withCondition = new CheckBoxList();

            common.PopulateCheckBoxList("Role", "RoleName", "RoleID", checkBoxes);
            common.PopulateRadioButtonList("Category", "CategoryName", "CategoryCode", radioButtons);
            common.PopulateCheckBoxListWithCondition("Zone", "ZoneName", "ZoneCode", "Region", "Mainland", withCondition);

            // Check box and radio button lists get no placeholder item, unlike the drop-downs.
            Assert.Equal("Admin=1, Editor=2, Viewer=3", Items(checkBoxes));
            Assert.Equal("Books=C01, Music=C02", Items(radioButtons));
            Assert.Equal("East=E, North=N, South=S", Items(withCondition));
        }

        [Fact]
        public void PopulateRadioButtonListExceptAdminLeavesAdminOut()
        {
            var list = new RadioButtonList();

            common.PopulateRadioButtonListExceptAdmin("Role", "RoleName", "RoleID", list);

            // Compared with the full role list, only Admin=1 is missing.
            Assert.Equal("Editor=2, Viewer=3", Items(list));
        }

        [Fact]
        public void ZoneTextBecomesEachItemsTitle()
        {
            var all = new CheckBoxList();
            var checkBoxes = new CheckBoxList();
            var radioButtons = new RadioButtonList();

            common.PopulateCheckBoxListWithZoneText("Zone", "ZoneName", "ZoneCode", "ZoneDescription", all);
            common.PopulateCheckBoxListZonesWithCondition("Zone", "ZoneName", "ZoneDescription", "ZoneCode", "Region", "Mainland", checkBoxes);
            common.PopulateRadioButtonListZonesWithCondition("Zone", "ZoneName", "ZoneDescription", "ZoneCode", "CountryCode", "US", radioButtons);

            // Each item's Title attribute carries the description column, while Items above leaves
            // it out.
            Assert.Equal("East=E:New England, Islands=I:Andaman and Nicobar, North=N:Delhi and the hills, South=S:Chennai and the coast",
                string.Join(", ", all.Items.Cast<ListItem>().Select(item => item.Text + "=" + item.Value + ":" + item.Attributes["Title"])));
            Assert.Equal("East=E, North=N, South=S", Items(checkBoxes));
            // Items[1] is North, the second of East, North, South.
            Assert.Equal("Delhi and the hills", checkBoxes.Items[1].Attributes["Title"]);
            Assert.Equal("East=E", Items(radioButtons));
            Assert.Equal("New England", radioButtons.Items[0].Attributes["Title"]);
        }
    }
}
