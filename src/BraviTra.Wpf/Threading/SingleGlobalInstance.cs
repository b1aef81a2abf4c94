/*
 * Uses a named mutex, shared by every process opening the same name, to tell whether another
 * instance already holds it. Acquire takes ownership and Dispose gives it back.
 */
using System;
using System.Threading;

namespace BraviTra.Wpf.Threading
{
    /// <seealso href="https://stackoverflow.com/questions/184084/how-to-force-c-sharp-net-app-to-run-only-one-instance-in-windows">StackOverflow reference</seealso>
    public class SingleGlobalInstance : IDisposable
    {
        private const string APP_GUID = "597097EB-E558-4674-ADD9-D7BBFB536F74";
        
        private bool hasHandle = false;
        readonly Mutex accessMutex;

        public SingleGlobalInstance()
        {
            this.accessMutex = new Mutex(false, APP_GUID, out _);
        }

        public void Dispose()
        {
            if (accessMutex != null)
            {
                // ReleaseMutex must run on the thread that called Acquire, because mutex ownership
                // belongs to a thread.
                if (hasHandle)
                    accessMutex.ReleaseMutex();

                accessMutex.Close();
            }
        }

        /// <returns>true if acquired, false if previous instance is already present</returns>
        public bool Acquire()
        {
            try
            {
                // Waits up to two seconds, and false means another process still holds the mutex.
                hasHandle = this.accessMutex.WaitOne(2000, false);
            }
            catch (AbandonedMutexException)
            {
                // An abandoned mutex means its previous owner ended without releasing it, and the
                // wait still grants ownership here.
                hasHandle = true;
            }

            return hasHandle;
        }
    }
}
