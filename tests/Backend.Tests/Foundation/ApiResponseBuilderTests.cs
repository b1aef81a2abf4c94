/*
 * Checks that ApiResponseBuilder.Create turns work into an ApiResponse. A returned value becomes
 * the Data of a successful response, and a thrown exception becomes a failed one, for
 * value-returning, async and void work alike.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Xunit;

namespace Backend.Tests.Foundation;

public class ApiResponseBuilderTests
{
    [Fact]
    public void A_returned_value_becomes_the_data_of_a_successful_response()
    {
        ApiResponse response = ApiResponseBuilder.Create(() => 42);

        Assert.True(response.Successful);
        Assert.Equal(42, response.Data);
    }

    [Fact]
    public async Task A_thrown_exception_becomes_a_failed_response_with_the_innermost_message()
    {
        var response = await ApiResponseBuilder.Create(async () =>
        {
            // Task.Yield puts the throw after the first await, so the exception reaches Create
            // through the faulted task rather than synchronously.
            await Task.Yield();
            // The expected message comes from the inner ArgumentException, not from "outer".
            throw new InvalidOperationException("outer", new ArgumentException("The name is taken."));
        });

        Assert.False(response.Successful);
        Assert.Equal("The name is taken.", response.Message);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public void Work_without_a_result_fails_only_when_it_throws(bool fail)
    {
        var response = ApiResponseBuilder.Create(() => { if (fail) throw new Exception("no"); });

        Assert.Equal(!fail, response.Successful);
    }
}
