/*
 * Abstract pair of calls that stop and re-allow display sleep, left to subclasses.
 */
namespace BraviTra.Services
{
    public abstract class DisplayService
    {
        public abstract void PreventSleep();

        public abstract void AllowSleep();
    }
}
