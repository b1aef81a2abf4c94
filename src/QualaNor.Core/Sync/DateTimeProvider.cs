/*
 * DateTime counterpart of DateTimeOffsetProvider: Current prefers an IDateTimeProvider resolved
 * from the call-context service locator and otherwise falls back to one private instance reading
 * the system clock.
 */
using System;
using Sylenix.Mvc.Antipattern;
using Microsoft.Extensions.DependencyInjection;

namespace QualaNor.Core.Sync;

public sealed class DateTimeProvider : IDateTimeProvider
{
  private static readonly IDateTimeProvider systemDateTimeProvider = new DateTimeProvider();

  private DateTimeProvider()
  {

  }

  public static IDateTimeProvider Current => CallContextServiceLocator.Locator?.ServiceProvider.GetService<IDateTimeProvider>() ?? systemDateTimeProvider;

  public DateTime Now => DateTime.Now;

  public DateTime UtcNow => DateTime.UtcNow;

}
