/*
 * Bit flags, so Issue | Return is 3 and 0 means neither.
 */
using System;

namespace BraviTra.Core.ViewModels.Server;

[Flags]
public enum IssueReturnPromptConfiguration
{
    Issue = 1,

    Return = 2,
}
