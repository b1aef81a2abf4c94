using QualaNor.Core.DbModels;
using Xunit;

namespace Backend.Tests.Modules;

public class MeltaVioModuleTests
{
    private static InstrumentMoveRecord Move(BatchMoveRecord batch, Guid assetId) => new() { BatchMoveRecord = batch, AssetId = assetId };

    [Fact]
    public void An_issued_instrument_is_outstanding_until_a_return_in_the_same_batch_names_it()
    {
        Guid returned = Guid.NewGuid(), outstanding = Guid.NewGuid(), returnedElsewhere = Guid.NewGuid();
        var issue = new BatchMoveRecord { BatchNo = "B1", MoveType = MoveType.Issue };
        var returnOfIssue = new BatchMoveRecord { BatchNo = "B1", MoveType = MoveType.Return };
        var otherReturn = new BatchMoveRecord { BatchNo = "B2", MoveType = MoveType.Return };
        var moves = new[]
        {
            Move(issue, returned), Move(issue, outstanding), Move(issue, returnedElsewhere),
            Move(returnOfIssue, returned), Move(otherReturn, returnedElsewhere),
        };

        var issuedNotReturned = moves.AsQueryable().GetIssuedNotReturned().Select(m => m.AssetId).ToArray();

        Assert.Equal(new[] { outstanding, returnedElsewhere }, issuedNotReturned);
    }
}
