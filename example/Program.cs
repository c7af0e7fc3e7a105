// The library's example: uses CommonFunctions the way a page does, on the rows of
// tests/testdata.sql, and prints what came back. Start it with example/run.sh.
using System;
using System.Data;
using System.Web.UI.WebControls;
using Common;

class Program
{
    static void Main()
    {
        var common = new CommonFunctions();

        var cities = new DropDownList();
        // The arguments are table, text column, value column and country code, and the list gets
        // the '<-- Select One -->' item with value 0 ahead of the cities.
        common.PopulateRecords("City", "CityName", "CityCode", "IN", cities);
        Console.WriteLine("Cities of India, as a drop-down:");
        foreach (ListItem item in cities.Items) Console.WriteLine("  " + item.Value + " " + item.Text);

        var zones = new CheckBoxList();
        common.PopulateCheckBoxListWithZoneText("Zone", "ZoneName", "ZoneCode", "ZoneDescription", zones);
        Console.WriteLine("Zones, as check boxes with their titles:");
        // The zone description ends up in each item's Title attribute, not in its text.
        foreach (ListItem item in zones.Items) Console.WriteLine("  " + item.Text + ": " + item.Attributes["Title"]);

        Console.WriteLine("US cities with an 'o' in their name:");
        foreach (DataRow row in common.SearchAdministration("City", "CityName", "o", "US").Tables[0].Rows)
            Console.WriteLine("  " + string.Join(", ", row.ItemArray));

        // Each call advances the stored counter, so every run prints a new code.
        Console.WriteLine("New member code: " + common.GetNewAutoGenCode("MemberCode"));
        // The delete is real: FR goes, while IN, which other rows refer to, stays and is named
        // after the ';'.
        Console.WriteLine("Deleting countries FR and IN: " + common.DeleteAdministration("Country", "CountryCode", new[] { "FR", "IN" }, "", ""));
        Console.WriteLine("Mail sent: " + common.SendMail("office@example.com", "member@example.org", "Welcome", "Your account is ready."));
    }
}
