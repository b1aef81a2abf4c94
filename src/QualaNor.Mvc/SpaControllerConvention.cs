/*
 * Adds an authorization filter for the policy named "SinglePageController" only to the controller
 * whose name is "SinglePage", the class name with "Controller" removed.
 */
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc.ApplicationModels;
using Microsoft.AspNetCore.Mvc.Authorization;
using QualaNor.Core;
using QualaNor.Mvc.Controllers;
using Sylenix.Mvc.Controllers;
using System;

namespace QualaNor.Mvc;

internal class SpaControllerConvention : IControllerModelConvention
{
    public void Apply(ControllerModel controller)
    {
        if (controller.ControllerName == nameof( SinglePageController ).Replace( "Controller", "" ))
            controller.Filters.Add( new AuthorizeFilter( nameof( SinglePageController ) ) );
    }
}
