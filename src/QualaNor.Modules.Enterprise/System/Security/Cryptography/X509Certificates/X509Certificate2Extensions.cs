namespace System.Security.Cryptography.X509Certificates
{
    public static class X509Certificate2Extensions
    {
        /// <summary>
        /// The subject's simple name, e.g. the common name "server.example.com".
        /// </summary>
        public static string GetSimpleName(this X509Certificate2 certificate)
            => certificate.GetNameInfo(X509NameType.SimpleName, false);

        /// <summary>
        /// The simple name with the validity period and thumbprint, so certificates that share a
        /// name can be told apart in a list.
        /// </summary>
        public static string GetDisplayString(this X509Certificate2 certificate)
            => $"{certificate.GetSimpleName()} ({certificate.NotBefore:yyyy-MM-dd} - {certificate.NotAfter:yyyy-MM-dd}, {certificate.Thumbprint})";
    }
}
