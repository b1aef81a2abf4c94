/*
 * Checks that PreciseIsoDateTimeConverter, built with 3, reads a nullable DateTime written with an
 * offset as a UTC value.
 */
using Newtonsoft.Json;
using Sylenix.Serialization.Converters;
using Xunit;

namespace Backend.Tests.Foundation;

public class PreciseIsoDateTimeConverterTests
{
    public class Stamped
    {
        public DateTime? When { get; set; }
    }

    [Fact]
    public void A_nullable_date_with_an_offset_is_read_as_utc()
    {
        var settings = new JsonSerializerSettings { Converters = { new PreciseIsoDateTimeConverter(3) } };

        var stamped = JsonConvert.DeserializeObject<Stamped>("{\"When\":\"2024-01-01T12:00:00+02:00\"}", settings);

        Assert.Equal(DateTimeKind.Utc, stamped.When.Value.Kind);
        // 12:00 at +02:00 is 10:00 UTC.
        Assert.Equal(new DateTime(2024, 1, 1, 10, 0, 0, DateTimeKind.Utc), stamped.When.Value);
    }
}
