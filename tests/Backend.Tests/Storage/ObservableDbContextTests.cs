using Microsoft.EntityFrameworkCore;
using Sylenix.Observable;
using Xunit;

namespace Backend.Tests.Storage;

public class ObservableDbContextTests
{
    private class CountingContext(DbContextOptions options) : ObservableDbContext(options)
    {
        public int ObservedSaves { get; private set; }

        public override int SaveChanges(bool acceptAllChangesOnSuccess)
        {
            ObservedSaves++;
            return base.SaveChanges(acceptAllChangesOnSuccess);
        }
    }

    [Fact]
    public void A_direct_save_skips_the_observed_save()
    {
        using var db = new CountingContext(new DbContextOptionsBuilder().UseSqlite("Data Source=:memory:").Options);

        db.DirectSave();

        Assert.Equal(0, db.ObservedSaves);
    }
}
