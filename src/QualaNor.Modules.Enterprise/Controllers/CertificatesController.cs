/*
 * Offers server-authentication certificates from the current user's personal X509 store as Select2
 * options and adds uploaded PKCS#12 files to that store. GetCertificates builds the ordered
 * in-memory list that both GetOptions and the id lookup read. The private GetOption keys each
 * option by subject distinguished name, the same key the public GetOption searches on. The store
 * is reopened on each request, so an upload appears in the next query.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Threading;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using Sylenix.Mvc.Builders;
using Sylenix.SignalR.MvcServer.Controllers;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.Mvc.Infrastructure;
using Microsoft.AspNetCore.Mvc.Razor;
using QualaNor.Modules.Controllers.Interfaces;
using QualaNor.Modules.Enterprise.Models.Filters;
using QualaNor.Modules.Paging;
using QualaNor.Modules.Responses;

namespace QualaNor.Modules.Enterprise.Controllers
{
    public class CertificatesController
        : Controller, ISelect2OptionsController<X509Certificate2, CertificateFilter, string>
    {
        /// <summary>
        /// TLS server-authentication enhanced key usage OID; only certificates that list it are
        /// offered.
        /// </summary>
        private const string SERVER_AUTHENTICATION_OID = "1.3.6.1.5.5.7.3.1";

        [HttpPost]
        public Task<ApiResponse<Select2QueryResponse>> GetOptions(
            PagingRequest<X509Certificate2, CertificateFilter> request, CancellationToken cancellationToken)
        {
            return ApiResponseBuilder.Create(async () =>
            {
                var query = GetCertificates();

                var certificateList = await query.Page(request)
                    .Execute(cancellationToken)
                    .ConfigureAwait(false);

                var result = new Select2QueryResponse
                {
                    more = certificateList.TotalResultsCount > request.Skip + request.Take,
                    results = certificateList.Items.Select(GetOption)
                };

                return result;
            });
        }

        [HttpPost]
        public ApiResponse<string> UploadCertificate(Guid domainId, string password, List<IFormFile> files)
        {
            return ApiResponseBuilder.Create(() =>
            {
                using var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);
                // Bytes come from the first form file and are buffered because LoadPkcs12 takes an
                // array; First throws if no file was sent.
                using var stream = Request.Form.Files.First().OpenReadStream();
                using var memoryStream = new MemoryStream();

                store.Open(OpenFlags.ReadWrite);
                stream.CopyTo(memoryStream);

                // PersistKeySet keeps the private key stored with the certificate after this
                // object is released, and Exportable allows the key to be exported later.
                var certificate = X509CertificateLoader.LoadPkcs12(memoryStream.ToArray(), password, X509KeyStorageFlags.Exportable | X509KeyStorageFlags.PersistKeySet);
                
                store.Add(certificate);

                return certificate.SubjectName.Name;
            });
        }

        private IQueryable<X509Certificate2> GetCertificates()
        {
            var store = new X509Store(StoreName.My, StoreLocation.CurrentUser);

            // Falls back to ReadOnly when write access is refused, so listing still works.
            try
            {
                store.Open(OpenFlags.ReadWrite);
            }
            catch (CryptographicException)
            {
                store.Open(OpenFlags.ReadOnly);
            }

            var query = store.Certificates.Cast<X509Certificate2>()
                .Where(
                    m => m.HasPrivateKey &&
                         m.Extensions.OfType<X509EnhancedKeyUsageExtension>()
                             .Any(
                                 ex => ex.EnhancedKeyUsages.OfType<Oid>().Any(
                                     oid => oid.Value == SERVER_AUTHENTICATION_OID)
                             )
                )
                .OrderBy(m => m.GetSimpleName())
                .ThenByDescending(m => m.Verify())
                .ThenByDescending(m => m.NotBefore)
                .AsQueryable();

            return query;
        }
        
        [HttpPost]
        public ApiResponse GetOption(string id)
        {
            return ApiResponseBuilder.Create(() =>
            {
                var queryable = GetCertificates();
                
                // First throws when no certificate has this subject name; among several with equal
                // subjects it takes the earliest in the GetCertificates order.
                var certificate = queryable.First(m => m.SubjectName.Name == id);
                var option = GetOption(certificate);
                
                return option;
            });
        }

        private Select2Option GetOption(X509Certificate2 item)
        {
            return new Select2Option
            {
                id = item.SubjectName.Name,
                text = item.GetDisplayString()
            };
        }
    }
}
