/*
 * An inbound endpoint reached through a URL template. Its authentication type is stored in a
 * nullable private property that AddMapping maps to the AuthenticationType column. Validate
 * requires a template, and ToString returns that template.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using QualaNor.Observable.Models;
using Sylenix.Observable.Validation;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;

namespace QualaNor.Core.DbModels.Endpoints
{
    [JSViewModel]
    public class HttpEndpoint : InboundEndpoint, IValidatableEntity
    {
        #region Public Properties

        [Display(nameof(LocalizedText.HttpEndpoint_Template), typeof(LocalizedText))]
        public string Template { get; set; }

        /// <summary>
        /// Nullable in storage, so a row without a value still loads; the public property turns
        /// null into the enum's default value.
        /// </summary>
        private AuthenticationType? authenticationType { get; set; }

        [NotMapped]
        [Display(nameof(LocalizedText.HttpEndpoint_AuthenticationType), typeof(LocalizedText))]
        public AuthenticationType AuthenticationType
        {
            get => authenticationType.GetValueOrDefault();
            set => authenticationType = value;
        }
        #endregion Public Properties

        #region Public Methods

        public void Validate()
        {
            // A null, empty or whitespace-only template fails.
            if(string.IsNullOrWhiteSpace(Template))
            {
                throw new ValidationException(LocalizedText.HttpEndpoint_Exception_HTTPEndpointsNeedTemplate);
            }
        }

        public override string ToString()
        {
            return Template;
        }

        public static EntityTypeBuilder<HttpEndpoint> AddMapping(ModelBuilder modelBuilder)
        {
            var parquetResult = modelBuilder.Entity<HttpEndpoint>();

            // Gives the private property the public property's name as its column name, so the
            // stored column reads AuthenticationType.
            parquetResult
                .Property(m => m.authenticationType)
                .HasColumnName(nameof(AuthenticationType));

            return parquetResult;
        }
        #endregion Public Methods
    }
}
