/*
 * Extension methods for the startup code that set up MVC and SignalR. SignalR payloads and MVC
 * JSON output share the project's default Newtonsoft settings, two custom model binder providers
 * go ahead of the built-in ones, two conventional routes are mapped, and an MvcOptions
 * configurator is registered. Each method returns its receiver so calls can be chained.
 */
using Sylenix.Mvc.WebApi.ModelBinders;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Routing;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Options;
using Newtonsoft.Json;
using QualaNor.Core.Json;
using QualaNor.Mvc.Models.Binders;
using System;
using System.ComponentModel;
using System.Linq;
using System.Security.Cryptography.X509Certificates;

namespace QualaNor.Mvc;

public static class SerializationConfig
{
    public static ISignalRBuilder AddSignalRJsonSerializer(this ISignalRBuilder builder)
    {
        // Uses the same settings as the controllers, so hub messages and HTTP responses serialize
        // values the same way.
        builder.AddNewtonsoftJsonProtocol( options => options.PayloadSerializerSettings.ConfigureDefaultSerializerSettings( ) );
        return builder;
    }

    /// <summary>
    /// This extension replaces the default JSON serializer when returning from an HTTP controller.
    /// </summary>
    public static IServiceCollection ConfigureDefaultJsonSerializer(this IServiceCollection services)
    {
        services.Configure<MvcNewtonsoftJsonOptions>( options => 
        {
            options.SerializerSettings.ConfigureDefaultSerializerSettings( );

            // These registrations act process-wide on TypeDescriptor, not just on these options,
            // and run when the options are built; they attach the named converters to DateOnly,
            // TimeOnly and their nullable forms for any code that uses
            // TypeDescriptor.GetConverter.
            TypeDescriptor.AddAttributes( typeof( DateOnly ),  new TypeConverterAttribute( typeof( DateOnlyTypeConverter  ) ) );
            TypeDescriptor.AddAttributes( typeof( TimeOnly ),  new TypeConverterAttribute( typeof( TimeOnlyTypeConverter  ) ) );
            TypeDescriptor.AddAttributes( typeof( DateOnly?  ),new TypeConverterAttribute( typeof( NullableDateOnlyTypeConverter) ) );
            TypeDescriptor.AddAttributes( typeof( TimeOnly?  ),new TypeConverterAttribute( typeof( NullableTimeOnlyTypeConverter) ) );
        } );
        return services;
    }

    public static IServiceCollection ConfigureModelBinders(this IServiceCollection services)
    {
        services.Configure<MvcOptions>( options =>
        {
            // Inserting at positions 0 and 1 puts the concrete binder first and the version binder
            // second, ahead of all default providers; MVC uses the first provider that returns a
            // binder.
            options.ModelBinderProviders.Insert( 0, new ConcreteModelBinderProvider( ) );
            options.ModelBinderProviders.Insert( 1, new VersionModelBinderProvider( ) );
        } );

        return services;
    }

    public static IEndpointRouteBuilder MapQualaNorRoutes(this IEndpointRouteBuilder routes)
    {
        // A URL such as "T/abc" goes to the Account controller's Token action with token set to
        // "abc".
        routes.MapControllerRoute( "TokenAuthentication", "T/{token}", new { controller = "Account", action = "Token" } );
        routes.MapControllerRoute( "License", "License", new { controller = "License", action = "Index" } );
        return routes;
    }

    public static IServiceCollection AddLicenceFilter(this IServiceCollection services)
    {
        // As an IConfigureOptions<MvcOptions> singleton, its Configure runs whenever MvcOptions
        // are built.
        services.AddSingleton<IConfigureOptions<MvcOptions>, ConfigureMvcOptions>( );
        return services;
    }
}
