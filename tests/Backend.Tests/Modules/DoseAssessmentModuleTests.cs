/*
 * Checks the JSON that users and issue-return records are pushed as. A CustomDataContractResolver
 * for EpdResult and an IssueReturnRecordFlattener rename fields (UserNumber to NI, LastName to
 * Surname, DateIssued and DateReturned to EntryDateTime and ExitDateTime). They also leave out
 * local keys and give an unset date of birth as 1 January 1900.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using QualaNor.Core.DbModels;
using QualaNor.Modules.IssueReturn.DoseAssessment.Controllers;
using QualaNor.SensorTypes.Epd;
using Xunit;

namespace Backend.Tests.Modules;

public class DoseAssessmentModuleTests
{
    [Fact]
    public void Users_and_records_pushed_for_approval_carry_the_services_field_names_and_no_local_keys()
    {
        // The serializer the push writes each period with.
        var serializer = new JsonSerializer { ContractResolver = new CustomDataContractResolver(typeof(EpdResult)) };
        serializer.Converters.Add(new IssueReturnRecordFlattener());
        var issued = new DateTimeOffset(2025, 4, 3, 7, 30, 0, TimeSpan.Zero);

        // FromObject with this serializer applies both the resolver and the flattener.
        var user = JObject.FromObject(new User { FirstName = "Ann", LastName = "Lee", UserNumber = "NI-42" }, serializer);
        var record = JObject.FromObject(new IssueReturnRecord { DateIssued = issued, DateReturned = issued.AddHours(8) }, serializer);

        Assert.Equal(("NI-42", "Lee"), ((string)user["NI"], (string)user["Surname"]));
        // The user has no date of birth set, yet the JSON carries 1 January 1900.
        Assert.Equal(new DateTime(1900, 1, 1), (DateTime)user["dateOfBirth"]);
        Assert.Equal((issued, issued.AddHours(8)), ((DateTimeOffset)record["EntryDateTime"], (DateTimeOffset)record["ExitDateTime"]));
        // The ?? chain is null only when every listed name is missing or null in the JSON.
        Assert.All(new[] { user, record }, m => Assert.Null(m["ID"] ?? m["DomainId"] ?? m["DateCreated"] ?? m["DateIssued"] ?? m["UserNumber"]));
    }
}
