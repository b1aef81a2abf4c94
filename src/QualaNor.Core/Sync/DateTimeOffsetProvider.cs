/*
 * Supplies the current DateTimeOffset: Current returns the IDateTimeOffsetProvider registered with
 * the call-context service locator when one resolves, else one private instance reading the system
 * clock.
 */
using System;
using Sylenix.Mvc.Antipattern;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Core.Sync;

public sealed class DateTimeOffsetProvider : IDateTimeOffsetProvider
{
  private static readonly IDateTimeOffsetProvider systemDateTimeOffsetProvider = new DateTimeOffsetProvider();

  private DateTimeOffsetProvider()
  {

  }

  public static IDateTimeOffsetProvider Current => CallContextServiceLocator.Locator?.ServiceProvider.GetService<IDateTimeOffsetProvider>() ?? systemDateTimeOffsetProvider;

  public DateTimeOffset Now => DateTimeOffset.Now;

  public DateTimeOffset UtcNow => DateTimeOffset.UtcNow;

}
