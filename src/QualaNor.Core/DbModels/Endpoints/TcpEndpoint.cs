/*
 * An inbound TCP endpoint with a port, an encryption type and an encryption key. The encryption
 * type is stored in a nullable private property whose column AddMapping names EncryptionType. The
 * run state is not stored and goes through the shared EndpointStateManager. Validate checks the
 * port range and then that a provider name is set.
 */
using Sylenix.CS.Attributes;
using Microsoft.EntityFrameworkCore;
using Microsoft.EntityFrameworkCore.Metadata.Builders;
using Newtonsoft.Json;
using QualaNor.Core.Classes;
using QualaNor.Core.Database;
using QualaNor.Core.DbModels.Abstract;
using QualaNor.Core.Resources;
using Sylenix.Observable.Interfaces;
using QualaNor.Observable.Models;
using System.ComponentModel.DataAnnotations.Schema;
using System.Linq.Expressions;
using Sylenix.Observable.Validation;
using Sylenix.Observable.Attributes;

namespace QualaNor.Core.DbModels.Endpoints
{
    [JSViewModel]
    public class TcpEndpoint : InboundEndpoint, IValidatableEntity
    {
        /// <summary>
        /// Nullable in storage, so a row without a value loads. The public EncryptionType returns
        /// the enum default for null.
        /// </summary>
        [ObservableDbMapping(nameof(EncryptionType), true)]
        [Display(nameof(LocalizedText.TcpEndpoint_EncryptionType), typeof(LocalizedText))]
        private EncryptionType? encryptionType { get; set; }

        [Display(nameof(LocalizedText.TcpEndpoint_Port), typeof(LocalizedText))]
        public int Port { get; set; }

        [NotMapped]
        [Display(nameof(LocalizedText.TcpEndpoint_State), typeof(LocalizedText))]
        public EndpointState State
        {
            get => EndpointStateManager.Instance.GetState(this);
            set => EndpointStateManager.Instance.SetState(this, value);
        }

        [NotMapped]
        [Display(nameof(LocalizedText.TcpEndpoint_EncryptionType), typeof(LocalizedText))]
        public EncryptionType EncryptionType
        {
            get => encryptionType.GetValueOrDefault();
            set => encryptionType = value;
        }

        [Display(nameof(LocalizedText.TcpEndpoint_EncryptionKey), typeof(LocalizedText))]
        public string EncryptionKey { get; set; }

        public virtual void Validate()
        {
            // Both ends are inclusive, so 0 and 65535 pass and 65536 fails. The bounds are passed
            // into the message as its two format arguments.
            if (Port < 0 || Port > 65535)
            {
                throw new ValidationException(string.Format(LocalizedText.TcpEndpoint_Exception_PortOutOfRange, 0, 65535));
            }
            // ProviderName comes from the base type. Only null or empty fails here.
            if (string.IsNullOrEmpty(ProviderName))
            {
                throw new ValidationException(LocalizedText.CoreDbContext_Exception_TCPEndpointNeedProviderName);
            }
        }

        public override string ToString()
        {
            // Shows only the port; the client subclass adds the host.
            return Port.ToString();
        }

        public static EntityTypeBuilder<TcpEndpoint> AddMapping(ModelBuilder modelBuilder)
        {
            var parquetResult = modelBuilder.Entity<TcpEndpoint>();

            parquetResult
                .Property(m => m.encryptionType)
                .HasColumnName(nameof(EncryptionType));

            return parquetResult;
        }
    }
}
