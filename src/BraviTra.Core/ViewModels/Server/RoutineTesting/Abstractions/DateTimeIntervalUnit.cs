/*
 * Explicit values keep Day, Month and Year at 0 to 2 and add Second, Minute and Hour as 3 to 5.
 */
namespace BraviTra.Core.ViewModels.Server.RoutineTesting.Abstractions;

public enum DateTimeIntervalUnit
{
    Day = 0,
    Month = 1,
    Year = 2,
    Second = 3,
    Minute = 4,
    Hour = 5,
}
