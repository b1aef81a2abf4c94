/*
 * Builds retry delay strategies as functions from attempt number to wait time: exponential,
 * exponential with full jitter, decorrelated jitter and linear. Each is capped at maxDelay, or at
 * one minute when none is given. BackoffOptions chooses a strategy from a BackoffType, and Fixed
 * or unknown types return the base delay.
 */
using System;

namespace Sylenix.CS.Universal.Policies
{
    public static class Backoff
    {
    /// <summary>
    /// Random instances are not meant for concurrent use, so each thread gets its own.
    /// </summary>
    private static readonly System.Threading.ThreadLocal<Random> _rng =
        new System.Threading.ThreadLocal<Random>(() => new Random());

    // Exponential: base * 2^(attempt-1), limited by maxDelay
    public static Func<int, TimeSpan> Exponential(TimeSpan baseDelay, TimeSpan? maxDelay = null)
    {
        // E.g. with a base of 200 ms, attempt 1 gives 200 and attempt 4 gives 200 × 8 = 1600;
        // attempts below 1 count as 1.
        return attempt =>
        {
            double factor = Math.Pow(2, Math.Max(0, attempt - 1));
            double target = baseDelay.TotalMilliseconds * factor;
            double capped = Math.Min(target, (maxDelay ?? TimeSpan.FromMinutes(1)).TotalMilliseconds);
            return TimeSpan.FromMilliseconds(capped);
        };
    }

    // Full Jitter: random in [0, Exponential(attempt)]
    public static Func<int, TimeSpan> ExponentialWithJitter(TimeSpan baseDelay, TimeSpan? maxDelay = null)
    {
        return attempt =>
        {
            double cap = (maxDelay ?? TimeSpan.FromMinutes(1)).TotalMilliseconds;
            double target = baseDelay.TotalMilliseconds * Math.Pow(2, Math.Max(0, attempt - 1));
            double upper = Math.Min(target, cap);
            // NextDouble is in [0, 1), so the wait runs from zero up to, but not including, the
            // capped exponential value.
            double ms = _rng.Value.NextDouble() * upper;
            return TimeSpan.FromMilliseconds(ms);
        };
    }

    // Decorrelated Jitter: random in [base, prev*3], limited by maxDelay
    public static Func<int, TimeSpan> DecorrelatedJitter(TimeSpan baseDelay, TimeSpan? maxDelay = null)
    {
        var maxMs = (maxDelay ?? TimeSpan.FromMinutes(1)).TotalMilliseconds;
        var r = new Random();
        // prev lives in the closure, so each returned delegate keeps its own sequence and ignores
        // the attempt number; a new delegate starts again from base.
        double prev = baseDelay.TotalMilliseconds;

        // E.g. with a base of 100 ms, the first wait falls in [100, 300); if it is 250, the next
        // falls in [100, 750), each limited by maxMs.
        return _ =>
        {
            // кожен виклик передає attempt, але стан prev важливий
            double sleep = r.NextDouble() * (prev * 3 - baseDelay.TotalMilliseconds) + baseDelay.TotalMilliseconds;
            prev = Math.Min(sleep, maxMs);
            return TimeSpan.FromMilliseconds(prev);
        };
    }

    // Linear: base * attempt
    public static Func<int, TimeSpan> Linear(TimeSpan baseDelay, TimeSpan? maxDelay = null)
    {
        return attempt =>
        {
            // E.g. with a base of 500 ms, attempt 3 gives 1500 ms; an attempt of 0 or less counts
            // as 1.
            double ms = baseDelay.TotalMilliseconds * Math.Max(1, attempt);
            ms = Math.Min(ms, (maxDelay ?? TimeSpan.FromMinutes(1)).TotalMilliseconds);
            return TimeSpan.FromMilliseconds(ms);
        };
    }
}

public sealed class BackoffOptions
{
    public BackoffType Type { get; }
    public TimeSpan BaseDelay { get; }
    public TimeSpan? MaxDelay { get; }

    public BackoffOptions(BackoffType type, TimeSpan baseDelay, TimeSpan? maxDelay = null)
    {
        Type = type;
        BaseDelay = baseDelay;
        MaxDelay = maxDelay;
    }

    /// <summary>
    /// Fixed ignores both the attempt number and MaxDelay.
    /// </summary>
    public Func<int, TimeSpan> ToStrategy() =>
        Type switch
        {
            BackoffType.Fixed => _ => BaseDelay,
            BackoffType.Exponential => Backoff.Exponential(BaseDelay, MaxDelay),
            BackoffType.ExponentialWithJitter => Backoff.ExponentialWithJitter(BaseDelay, MaxDelay),
            BackoffType.DecorrelatedJitter => Backoff.DecorrelatedJitter(BaseDelay, MaxDelay),
            BackoffType.Linear => Backoff.Linear(BaseDelay, MaxDelay),
            // fallback
            _ => _ => BaseDelay
        };
}
}
