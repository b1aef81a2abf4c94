/*
 * Lists the backoff kinds that policy code can select; the enum carries no behaviour itself.
 */
namespace Sylenix.CS.Universal.Policies
{
    public enum BackoffType
    {
        Fixed,
        Exponential,
        ExponentialWithJitter,
        DecorrelatedJitter,
        Linear
    }
}
