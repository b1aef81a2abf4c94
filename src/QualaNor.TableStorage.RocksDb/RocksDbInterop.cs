/*
 * Extension method that deletes every key from startKey up to but not including limitKey in one
 * write to the database. It builds a write batch with RocksDB's native range-delete call, since
 * the wrapper has no method for it. Both key arrays are pinned so native code can read them
 * through raw pointers, and the pins are released in the finally block whether or not the write
 * succeeds.
 */
using System;
using RocksDbSharp;
using System.Runtime.InteropServices;

namespace QualaNor.TableStorage.RocksDb
{
    public static class RocksDbInterop
    {
        // Adds  RocksDB.DeleteRange() method.
        //
        // This is not implemented in RocksDbSharp.
        public static void DeleteRange(
            this RocksDbSharp.RocksDb db,
            byte[] startKey,
            byte[] limitKey)
        {
            if (db is null)
            {
                throw new ArgumentNullException(nameof(db));
            }

            if (startKey is null)
            {
                throw new ArgumentNullException(nameof(startKey));
            }

            if (limitKey is null)
            {
                throw new ArgumentNullException(nameof(limitKey));
            }

            var nativeMethods = Native.Instance;

            // Pinning stops the garbage collector from moving the arrays while native code holds
            // their addresses.
            var startKeyPin = GCHandle.Alloc(startKey, GCHandleType.Pinned);
            var limitKeyPin = GCHandle.Alloc(limitKey, GCHandleType.Pinned);

            try
            {
                var startKeyPtr = startKeyPin.AddrOfPinnedObject();
                var limitKeyPtr = limitKeyPin.AddrOfPinnedObject();
                // Lengths are passed as UIntPtr, the native size type; an empty array gives a
                // length of zero.
                var startKeyLen = (UIntPtr)startKey.Length;
                var limitKeyLen = (UIntPtr)limitKey.Length;

                using var wb = new WriteBatch();
                nativeMethods.rocksdb_writebatch_delete_range(
                    wb.Handle,
                    startKeyPtr, startKeyLen,
                    limitKeyPtr, limitKeyLen);
                // Default write options are used for the write.
                var wo = new WriteOptions();
                db.Write(wb, wo);
            }
            finally
            {
                // Each pin is freed only if it is allocated, so the arrays can be moved and
                // collected again.
                if (startKeyPin.IsAllocated)
                {
                    startKeyPin.Free();
                }

                if (limitKeyPin.IsAllocated)
                {
                    limitKeyPin.Free();
                }
            }
        }
    }
}
