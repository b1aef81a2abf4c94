/*
 * Filter matching modes: Normal is 0 and ExactMatch is 1.
 */
using System.ComponentModel.DataAnnotations;

namespace BraviTra.Core.Net.Filters;

public enum FilterMode
{
    Normal,
    ExactMatch,
}
