/*
 * Runs the two download results against a bare HTTP context and reads the body back as text. It
 * strips the UTF-8 byte order mark and splits on the platform newline.
 */
using System.Text;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Routing;
using Sylenix.Mvc.Responses;
using Xunit;

namespace Backend.Tests.Web;

public class CsvResultTests
{
    public class Row
    {
        public string Serial { get; set; }
        public string User { get; set; }
    }

    [Fact]
    public void A_csv_download_has_no_empty_column_after_the_last_field()
    {
        var httpContext = new DefaultHttpContext();
        var body = new MemoryStream();
        httpContext.Response.Body = body;

        new CsvResult<Row>([new Row { Serial = "777777", User = "U100" }], "rows.csv")
            .ExecuteResult(new ActionContext(httpContext, new RouteData(), new ActionDescriptor()));

        var lines = Encoding.UTF8.GetString(body.ToArray()).TrimStart('\uFEFF').Split(Environment.NewLine);
        // Header and values are each quoted, with no separator after the last field.
        Assert.Equal("\"Serial\",\"User\"", lines[0]);
        Assert.Equal("\"777777\",\"U100\"", lines[1]);
    }

    [Fact]
    public void A_fixed_width_download_pads_each_column_to_its_widest_value()
    {
        var httpContext = new DefaultHttpContext();
        var body = new MemoryStream();
        httpContext.Response.Body = body;

        new CsvResult2(new() { ["Serial No"] = ["777777", "7"], ["User"] = ["U100", "U2"] }, "rows.txt", fixedWidth: true)
            .ExecuteResult(new ActionContext(httpContext, new RouteData(), new ActionDescriptor()));

        var lines = Encoding.UTF8.GetString(body.ToArray()).TrimStart('\uFEFF').Split(Environment.NewLine);
        // Each column is as wide as its longest entry, header included: Serial No is 9 characters,
        // so 777777 gets 3 spaces and 7 gets 8, while User and U100 are both 4, so U2 gets 2. Only
        // three lines are compared, since the text may end in a newline.
        Assert.Equal(["Serial NoUser", "777777   U100", "7        U2  "], lines[..3]);
    }
}
