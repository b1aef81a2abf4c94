/*
 * Applies ZoneIndexFilter's expression in memory to three zones: a shared one with no customer,
 * one of the customer and one of another customer. The tests check which zone names match in each
 * mode.
 */
using QualaNor.Core.DbModels;
using QualaNor.Core.Filters.Abstractions;
using QualaNor.Mvc.Models.Filters;
using Xunit;

namespace Backend.Tests.Web;

public class ScopeFilterTests
{
    /// <summary>
    /// New Guids are made on every run; only that the two differ matters.
    /// </summary>
    private static readonly Guid CUSTOMER = Guid.NewGuid();
    private static readonly Guid OTHER_CUSTOMER = Guid.NewGuid();

    private static readonly Zone[] ZONES =
    [
        new() { Name = "Shared", CustomerId = null },
        new() { Name = "Own", CustomerId = CUSTOMER },
        new() { Name = "Other", CustomerId = OTHER_CUSTOMER },
    ];

    /// <summary>
    /// The expression runs through LINQ to Objects, and the names come back in ZONES order, which
    /// is the order the expected arrays follow.
    /// </summary>
    private static string[] Match(ZoneIndexFilter filter) =>
        ZONES.AsQueryable().Where(filter.GetExpression()).Select(m => m.Name).ToArray();

    [Fact]
    public void By_default_only_the_entities_of_the_customer_match()
    {
        Assert.Equal(["Own"], Match(new ZoneIndexFilter { CustomerId = CUSTOMER }));
    }

    [Fact]
    public void In_access_mode_the_entities_shared_from_above_match_too()
    {
        Assert.Equal(["Shared", "Own"], Match(new ZoneIndexFilter { CustomerId = CUSTOMER, ScopeFilterMode = ScopeFilterMode.Access }));
    }

    [Fact]
    public void Scope_and_zone_criteria_hold_together()
    {
        // The only zone named like the search term belongs to another customer, so the empty
        // result shows that both conditions must hold.
        Assert.Empty(Match(new ZoneIndexFilter { CustomerId = CUSTOMER, SearchTerm = "other" }));
    }
}
