/*
 * Holds one base storage path, so callers can build a BucketInfo from just a timestamp and a
 * handler.
 */
using System;

namespace QualaNor.TableStorage.CouchbaseLite.Helpers;

public class BucketInfoFactory
{
    readonly string _baseStoragePath;

    public BucketInfoFactory(string baseStoragePath)
    {
        _baseStoragePath = baseStoragePath;
    }

    public BucketInfo CreateBucketInfo(DateTime timestamp, HandlerInfo handler) => new BucketInfo(_baseStoragePath, timestamp, handler);
}
