/*
 * Checks that RetryPolicy.ExecuteAsync returns false instead of throwing when cancelled during the
 * 30-second wait after a failed attempt.
 */
using Sylenix.CS.Universal.Policies;
using Xunit;

namespace Backend.Tests.Foundation;

public class RetryPolicyTests
{
    [Fact]
    public async Task Cancelling_during_the_wait_between_attempts_returns_false()
    {
        var policy = new RetryPolicy(3, TimeSpan.FromSeconds(30));
        using var cts = new CancellationTokenSource(TimeSpan.FromMilliseconds(100));

        // Each attempt fails at once, and the token fires after 100 ms, long before the first wait
        // ends.
        var result = await policy.ExecuteAsync(() => Task.FromException<bool>(new InvalidOperationException("busy")), cts.Token);

        Assert.False(result);
    }
}
