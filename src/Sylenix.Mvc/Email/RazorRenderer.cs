/*
 * Renders a view outside any request by building a bare HttpContext, ActionContext and ViewContext
 * for it. RenderViewToString looks the view up by path, fills a fresh ViewDataDictionary with the
 * model and two entries, renders into a StringWriter and returns the text. The view engine, temp
 * data provider and service provider come in through the constructor and are reused by every call.
 * Each call builds its own contexts and writer.
 */
using System;
using System.IO;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Abstractions;
using Microsoft.AspNetCore.Mvc.ModelBinding;
using Microsoft.AspNetCore.Mvc.Razor;
using Microsoft.AspNetCore.Mvc.Rendering;
using Microsoft.AspNetCore.Mvc.ViewFeatures;
using Microsoft.AspNetCore.Routing;

namespace Sylenix.Mvc.Email
{
    /// <summary>
    /// Renders a Razor view to a string outside of a request, e.g. the HTML body of an email. The view
    /// gets the model, and ViewBag.BaseUrl and ViewBag.Subject.
    /// </summary>
    public class RazorRenderer
    {
        private readonly IRazorViewEngine viewEngine;
        private readonly ITempDataProvider tempDataProvider;
        private readonly IServiceProvider serviceProvider;

        public RazorRenderer(IRazorViewEngine viewEngine, ITempDataProvider tempDataProvider, IServiceProvider serviceProvider)
        {
            this.viewEngine = viewEngine;
            this.tempDataProvider = tempDataProvider;
            this.serviceProvider = serviceProvider;
        }

        /// <param name="viewName">The view under Views, e.g. "EventTrigger/EmailTemplate".</param>
        public string RenderViewToString<TModel>(string viewName, TModel model, string baseUrl, string subject)
        {
            // Services that a view injects are resolved from RequestServices, so this context
            // needs the renderer's provider for those services to be found.
            var httpContext = new DefaultHttpContext { RequestServices = serviceProvider };
            var actionContext = new ActionContext(httpContext, new RouteData(), new ActionDescriptor());

            var viewPath = $"~/Views/{viewName}.cshtml";
            // With a null executing path the engine takes viewPath as given, so
            // "EventTrigger/EmailTemplate" is looked up at
            // ~/Views/EventTrigger/EmailTemplate.cshtml. isMainPage: true makes the matching
            // _ViewStart files run before the view.
            var viewResult = viewEngine.GetView(null, viewPath, isMainPage: true);
            if (!viewResult.Success)
                throw new InvalidOperationException($"The view '{viewPath}' was not found.");

            var viewData = new ViewDataDictionary<TModel>(new EmptyModelMetadataProvider(), new ModelStateDictionary()) { Model = model };
            viewData["BaseUrl"] = baseUrl;
            viewData["Subject"] = subject;

            using var writer = new StringWriter();
            var viewContext = new ViewContext(actionContext, viewResult.View, viewData,
                new TempDataDictionary(httpContext, tempDataProvider), writer, new HtmlHelperOptions());
            viewResult.View.RenderAsync(viewContext).GetAwaiter().GetResult();
            return writer.ToString();
        }
    }
}
