using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Reflection;
using Sylenix.CS.Universal.Classes;
using Sylenix.CS.Universal.Licensing;
using Sylenix.Linq;
using Sylenix.Logging;
using Microsoft.AspNetCore.Mvc;
using Sylenix.Mvc.Responses;
using System.Linq.Expressions;
using System.Text;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Http;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json;
using QualaNor.Authentication;
using QualaNor.Core.Authentication;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.SensorTypes.Epd;
using QualaNor.Observable.Models;

namespace QualaNor.Mvc.Controllers
{
    public partial class LicenseController : Controller
    {
        private readonly IAuthContext authContext;
        private readonly ILicenseHelper licenseHelper;
        private readonly IServiceScopeFactory serviceScopeFactory;

        private static ILogger log => LogHelper.GetLogger<LicenseController>();

        public LicenseController(IAuthContext authContext, ILicenseHelper licenseHelper, IServiceScopeFactory serviceScopeFactory)
        {
            this.authContext = authContext;
            this.licenseHelper = licenseHelper;
            this.serviceScopeFactory = serviceScopeFactory;
        }

        /// <summary>
        /// The action that is expecting to be invoked via ajax.
        /// <br/>
        /// Validates if the system already has a license, and if that license hasn't expired.
        /// </summary>
        [HttpPost]
        [AllowAnonymous]
        public ApiResponse CheckLicense()
        {
            ApiResponse response = new ApiResponse();

            try
            {
                // Get the license.
                LicenseInfo license = licenseHelper.GetLicense() ?? LicenseInfo.None;

                // Check if it is valid.
                if (!license.IsValid)
                {
                    // If so, populate the reasons why the license is invalid.
                    response.Successful = false;
                    response.Message = string.Join(Environment.NewLine, license.ValidationErrors);
                }
                // Check if it is expired.
                else if (license.Expires.ToUniversalTime() < DateTime.UtcNow)
                {
                    // If so, populate the response.
                    response.Successful = false;
                    response.Message = Resources.LocalizedText.License_Index_ExpiredLicenseWarning;
                }
                // If it is valid and hasn't expired, it is all okay.
                else
                {
                    response.Successful = true;
                }
            }
            catch (Exception ex)
            {
                response.OnException(ex);
            }

            return response;
        }

        /// <summary>
        /// The index action for the license controller.
        /// <br/>
        /// If a license is already valid, then it renders all the current license info.
        /// <br/>
        /// Otherwise, it is assumed a new license is being entered in the web page.
        /// </summary>
        [HttpGet]
        public ActionResult Index()
        {
            // Get the current license.
            LicenseInfo license = licenseHelper.GetLicense();

            license.LicenseKey = null;

            return View(license);
        }

        /// <summary>
        /// The other index action.
        /// <br/>
        /// When a file is uploaded, or a string sent here it is checked to see if it is a valid license.
        /// </summary>
        /// <param name="licenseKey"></param>
        /// <param name="files"></param>
        [HttpPost]
        public IActionResult Index(string licenseKey = null, List<IFormFile> files = null)
        {
            LicenseInfo license = licenseHelper.GetLicense();

            // If it's an ajax request, don't go to the razor stuff.
            if (Request.Headers["X-Requested-With"].Any())
            {
                license.LicenseKey = null;
                return new JsonNetResult(license);
            }

            try
            {
                if (IsLocal(Request) || authContext.IsSystemAdmin || license == null || license.ValidationErrors.Any())
                {
                    // If no key was provided (here) but a file was uploaded, use that file to get the license.
                    if (licenseKey == null && Request.Form.Files.Any())
                    {
                        using (Stream stream = Request.Form.Files.FirstOrDefault().OpenReadStream())
                        {
                            using (StreamReader sr = new StreamReader(stream))
                            {
                                licenseKey = sr.ReadToEnd();
                            }
                        }
                    }

                    // Now attempt an update, getting the result at the same time.
                    if (licenseHelper.UpdateLicense(licenseKey, out LicenseInfo updatedLicense))
                    {
                        //Initial Seed after license update
                        InitialSeed();

                        //update scoped modules after license has changed
                        UpdateScopedModules(updatedLicense);

                        // The license was updated successfully.
                        ViewData.Add("Success", true);
                        ViewData.Add("Message", Resources.LocalizedText.License_Updated_Successfully_Message);

                        // If the license was the "none" license before, then this user must be a system admin, and have just been prompted to add a license (when performing their action in their scenario).
                        // So at this point they should be redirected back to the index page after providing a license.
                        // Otherwise just display the updated license info in the page.
                        if (license == null || license == LicenseInfo.None)
                        {
                            return Redirect(Url.Content("~/"));
                        }

                        updatedLicense.LicenseKey = null;
                        return View(updatedLicense);
                    }
                    else
                    {
                        // The license could not be updated successfully.
                        ViewData.Add("Success", false);
                        ViewData.Add("Message", string.Format(string.Join(" ", updatedLicense.ValidationErrors)));
                        license.LicenseKey = null;
                        return View(license);
                    }
                }
                else
                {
                    // The license was not updated due to lack of permissions.
                    ViewData.Add("Success", false);
                    ViewData.Add("Message", Resources.LocalizedText.License_Unautorised_Updating_Error);
                    license.LicenseKey = null;
                    return View(license);
                }
            }
            catch (Exception ex)
            {
                // An unexpected error occurred.
                log.Error("An error occurred when trying to update the license.", ex);
                // Set, not added: the try may have added both before it threw.
                ViewData["Success"] = false;
                ViewData["Message"] = $"{string.Format(Resources.LocalizedText.License_Updating_Error, ex.Message)}";
                license.LicenseKey = null;
                return View(license);
            }
        }

        public static bool IsLocal(HttpRequest request)
        {
            bool isLocal = false;

            var connection = request.HttpContext.Connection;

            if (connection.RemoteIpAddress != null)
            {
                isLocal = (IPAddress.IsLoopback(connection.RemoteIpAddress) || connection.RemoteIpAddress.Equals(connection.LocalIpAddress));
            }
            else if (connection.LocalIpAddress == null)
            {
                isLocal = true;
            }

            return isLocal;
        }



        private string GenerateInitialSeedJson()
        {
            var zone = new Zone { Name = "Default Zone" };
            var domain = Domain.DefaultDomain;
            var tokenControl = new TokenControl(domain);
            var accessToken = tokenControl.GenerateAccessToken(new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID)), null);
            var reader = new SensorReader
            {
                Name = "Default Reader",
                AccessTokenId = accessToken.ID,
                ZoneId = zone.ID
            };
            var sensorType = new EpdSensorType();
            var activity = new Activity
            {
                Name = "Default Activity",
                AssetTypeId = sensorType.SensorTypes.First().ID,
                ZoneId = zone.ID
            };

            var list = new List<object>() { zone, accessToken, reader, activity };

            var jsonStr = JsonConvert.SerializeObject(list, serializerSettings);

            return jsonStr;
        }

        private static JsonSerializerSettings serializerSettings = new JsonSerializerSettings
        {
            TypeNameHandling = TypeNameHandling.Objects
        };

        private void InitialSeed()
        {
            //fetch seed data from license 
            using (var scope = serviceScopeFactory.CreateScope())
            {
                var domain = scope.ServiceProvider.GetService<Domain>();
                //get the db
                using (var db = new CoreDbContext(AuthContext.GetFullDomainAccess(domain.ID)))
                {
                    var assemblyVersion = typeof(LicenseInfo).Assembly.GetName().Version;
                    var validationResult = LicenseManager.Validate(domain.LicenseKey, "QualaNor", assemblyVersion);
                    if (validationResult.IsValid)
                    {
                        var base64String = validationResult.License.ProductFeatures.Get("InitialSeed");
                        var jsonString = Base64Decode(base64String);
                        if (!string.IsNullOrEmpty(jsonString))
                        {
                            var objs = JsonConvert.DeserializeObject<List<object>>(jsonString, serializerSettings);

                            var entities = objs.GroupBy(m => m.GetType());

                            var dbProperies = typeof(CoreDbContext).GetProperties();

                            foreach (var group in entities)
                            {
                                var entityType = group.Key;
                                var propertyType = typeof(DbSet<>).MakeGenericType(entityType);

                                var dbProperty = dbProperies.First(m => m.PropertyType == propertyType || (m.PropertyType.IsGenericType && m.PropertyType.GenericTypeArguments[0].IsAssignableFrom(entityType)));

                                var dbSet = dbProperty.GetValue(db);

                                var seedRangeMethodInfo = typeof(LicenseController).GetMethod("SeedRange", BindingFlags.NonPublic | BindingFlags.Static).MakeGenericMethod(dbProperty.PropertyType.GenericTypeArguments[0]);

                                seedRangeMethodInfo.Invoke(null, new object[] { dbSet, group, entityType});
                            }

                            db.SaveChanges();
                        }
                    }
                }
            }
        }
        private static void SeedRange<TEntity>(DbSet<TEntity> dbSet, IEnumerable entities, Type entityType) where TEntity : class
        {
            if (!dbSet.Any(m => m.GetType() == entityType))
            {
                foreach (var e in entities)
                {
                    dbSet.Add((TEntity)e);
                }
            }
        }

        #region Base64 Encoding Logic
        /// <summary>
        /// Encodes a string into a base 64 string.
        /// </summary>
        public static string Base64Encode(string plainText)
        {
            // Return null if the string is null
            string base64EncodedData = null;
            if (plainText != null)
            {
                var plainTextBytes = System.Text.Encoding.UTF8.GetBytes(plainText);
                base64EncodedData = System.Convert.ToBase64String(plainTextBytes);
            }

            return base64EncodedData;
        }

        /// <summary>
        /// Decodes a base 64 string in to a standard string.
        /// </summary>
        public static string Base64Decode(string base64EncodedData)
        {
            // Return null if the string is null
            string plainText = null;
            if (base64EncodedData != null)
            {
                var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
                plainText = Encoding.UTF8.GetString(base64EncodedBytes);
            }

            return plainText;
        }
        #endregion
    }
}
