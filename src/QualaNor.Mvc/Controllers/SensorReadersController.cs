/*
 * Manages sensor readers and the access token each one carries. Save places a reader in a zone,
 * takes the customer and facility from that zone, and creates and returns a token only for a new
 * reader. Remove soft-deletes a reader together with its token. GetSensorReaderId maps a device
 * token sent in the body back to its reader's ID.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.Observable.Models;
using Sylenix.Observable.Validation;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.Authentication;
using QualaNor.Core.Controllers.Abstractions;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels;
using QualaNor.Mvc.Resources;
using System;
using System.Linq;

namespace QualaNor.Mvc.Controllers
{
    public class SensorReadersController : ApiController<SensorReader>
    {
        private readonly TokenControl tokenControl;

        // A reader's token is made and removed with it, and only internal access may change
        // tokens: this controller works through the program's full-access context in the caller's scope.
        public SensorReadersController(CoreDbContext dbContext, TokenControl tokenControl) : base(tokenControl.GetTokenContext(dbContext.Auth))
        {
            this.tokenControl = tokenControl;
        }

        protected override void Dispose(bool disposing)
        {
            // Disposes the context passed to the base constructor, the one GetTokenContext
            // returned, before the base cleanup runs.
            db.Dispose();
            base.Dispose(disposing);
        }

        [HttpPost]
        public ApiResponse Save(SensorReader viewModel)
            => ApiResponseBuilder.Create<AccessToken>(() =>
            {
                AccessToken token = null;
                // The zone is checked first, so a missing zone throws before any entity is added
                // or changed.
                var zone = db.Zones.FirstOrDefault(m => m.ID == viewModel.ZoneId);
                if (zone == null)
                    throw new NullReferenceException(LocalizedText.SensorReadersController_Save_ZoneNotFound);

                // Create
                if (viewModel.ID.Equals(Guid.Empty))
                {
                    viewModel.ID = Guid.NewGuid();
                    // The token is made only on create; an update never changes the token.
                    viewModel.AccessToken = tokenControl.GenerateAccessToken(db);
                    // A token needs a name: the reader's token is named after the reader.
                    viewModel.AccessToken.Name = viewModel.Name;
                    // Customer and facility come from the zone, not from the submitted model, so
                    // in both branches a reader takes its zone's scope.
                    viewModel.CustomerId = zone.CustomerId;
                    viewModel.FacilityId = zone.FacilityId;
                    db.SensorReaders.Add(viewModel);
                    // Only the create branch sets token, so the caller receives the new token on
                    // create and null on update.
                    token = viewModel.AccessToken;
                }
                else // Update
                {
                    // Update copies the name, serial number, zone and zone scope, and leaves the
                    // stored token and all other fields as they are; First throws for an unknown
                    // ID.
                    var sensorReader = db.SensorReaders.First(m => m.ID == viewModel.ID);
                    sensorReader.Name = viewModel.Name;
                    sensorReader.SerialNo = viewModel.SerialNo;
                    sensorReader.ZoneId = viewModel.ZoneId;
                    sensorReader.CustomerId = zone.CustomerId;
                    sensorReader.FacilityId = zone.FacilityId;
                }

                db.SaveChanges();

                return token;
            });

        [HttpPost]
        public override ApiResponse Remove(Guid id) =>
            ApiResponseBuilder.Create(() =>
            {
                var sensorReader = db.SensorReaders.First(m => m.ID == id);
                // Remove is a soft delete: the reader and its token each get IsDeleted and a UTC
                // DateDeleted, and one SaveChanges writes both.
                sensorReader.IsDeleted = true;
                sensorReader.DateDeleted = DateTime.UtcNow;

                var token = db.AccessTokens.First(m => m.ID == sensorReader.AccessTokenId);
                token.IsDeleted = true;
                token.DateDeleted = DateTime.UtcNow;

                db.SaveChanges();
            });

        [HttpPost]
        public ApiResponse<Guid> GetSensorReaderId()
            => ApiResponseBuilder.Create(() =>
            {
                // The body is read as a single string holding the device's token value, and the
                // reader is found through its AccessToken.Token. A token with no reader throws
                // instead of returning an empty ID.
                var deviceToken = Request.FromBody<string>();

                var sensorReader = db.SensorReaders.FirstOrDefault(m => m.AccessToken.Token == deviceToken);
                if (sensorReader == null)
                    throw new NullReferenceException(LocalizedText.SensorReadersController_GetSensorReaderId_SensorReaderNotFound);

                return sensorReader.ID;
            });
    }
}
