/*
 * Numbers ten counters 0 to 9 by declaration order, so inserting a member renumbers every later
 * one.
 */
namespace Sylenix.EpdReader.CommandLayer.TruDose
{
    public enum CounterType : byte
    {
        Counter_Hg1,
        Counter_Hg2,
        Counter_Sg1,
        Counter_Sg2,
        Counter_Sg3,
        Counter_Fb1,
        Counter_Fb2,
        Counter_An1,
        Counter_Fn1,
        Counter_Fn2
    }
}
