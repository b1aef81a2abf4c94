/*
 * Holds the global service provider; StoredSettings resolves ISettings through it.
 */
using System;

namespace BraviTra.Core;

public static class ServiceLocator
{
    public static IServiceProvider ServiceProvider;
}
