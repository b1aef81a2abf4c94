/*
 * Checks two behaviours of the observable database layer. First, a resolved relationship is
 * dropped from the tracker once its only subscription is released, so the next resolve builds a
 * new object. Second, a direct save bypasses the SaveChanges path that a test subclass counts.
 */
using Microsoft.EntityFrameworkCore;
using Sylenix.Observable;
using Xunit;

namespace Backend.Tests.Storage;

public class ObservableDbContextTests
{
    /// <summary>
    /// Counts each pass through SaveChanges(bool) before delegating, so a test can tell an observed
    /// save from a direct one.
    /// </summary>
    private class CountingContext(DbContextOptions options) : ObservableDbContext(options)
    {
        public int ObservedSaves { get; private set; }

        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            ObservedSaves++;
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }
    }

    private class Parent
    {
        public Guid ID { get; set; } = Guid.NewGuid();
        public ICollection<Parent> Children { get; set; } = new List<Parent>();
    }

    [Fact]
    public void A_relationship_subscription_is_released_when_its_last_user_unsubscribes()
    {
        var parent = new Parent();
        var first = ObservableRelationship.Resolve(parent, m => m.ID, m => m.Children);

        ObservableDbTracker.Unsubscribe(first.SubscriptionID);
        var second = ObservableRelationship.Resolve(parent, m => m.ID, m => m.Children);
        ObservableDbTracker.Unsubscribe(second.SubscriptionID);

        Assert.NotSame(first, second);
    }

    [Fact]
    public void A_direct_save_skips_the_observed_save()
    {
        using var db = new CountingContext(new DbContextOptionsBuilder().UseSqlite("Data Source=:memory:").Options);

        db.DirectSave();

        Assert.Equal(0, db.ObservedSaves);
    }
}
