using System;
using System.Collections.Generic;
using System.Globalization;

namespace QualaNor.TableStorage
{
    /// <summary>
    /// A lightweight representation of a connection string for <see cref="ITableStorage"/>.
    /// </summary>
    public class TableStorageConnectionString
    {
        /// <summary>
        /// Resolves a connection string name to a connection string that can be used to create an
        /// instance of a type implementing <see cref="ITableStorage"/>.
        /// </summary>
        /// <remarks>
        /// This <see cref="Func{T,TResult}"/> is provided so that it can be overridden to use an alternative
        /// way of resolving user-saved connections string names to the corresponding connection string.
        /// The default implementation throws a not <see cref="NotImplementedException"/>.
        /// </remarks>
        public static Func<string, string> ConnectionStringNameResolver = (connectionString) => { throw new NotImplementedException("This must be overriden per application"); };

        /// <summary>
        /// Initializes a new instance of the <see cref="TableStorageConnectionString"/> class.
        /// </summary>
        /// <param name="connectionStringOrName">The connection string or name.</param>
        public TableStorageConnectionString(string connectionStringOrName)
        {
            // No validation here; null is accepted and later treated as a name.
            ConnectionStringOrName = connectionStringOrName;
        }

        /// <summary>
        /// Gets or sets the connection string.
        /// </summary>
        public string ConnectionStringOrName { get; set; }

        /// <summary>
        /// Gets a value indicating whether the value specified for the <see cref="ConnectionStringOrName"/> property is a connection string.
        /// </summary>
        /// <remarks>
        /// An Azure connection string always contains the string 'AccountKey='.
        /// </remarks>
        public bool IsConnectionString
        {
            // Case-sensitive substring test; any value lacking "AccountKey=", including null and
            // empty, counts as a name.
            get { return (ConnectionStringOrName ?? "").Contains("AccountKey="); }
        }

        /// <summary>
        /// Gets a value indicating whether the value specified for the <see cref="ConnectionStringOrName"/> property is a connection string name.
        /// </summary>
        public bool IsName
        {
            get { return !IsConnectionString; }
        }

        /// <summary>
        /// Gets the resolved connection string.
        /// </summary>
        public string GetResolvedConnectionString()
        {
            // Names go through the static resolver, shared process-wide, which throws
            // NotImplementedException until an application replaces it.
            if (IsName)
                return ConnectionStringNameResolver(ConnectionStringOrName);
            else
                return ConnectionStringOrName;
        }

        /// <summary>
        /// Gets the name-value settings in the specified connection string.
        /// </summary>
        /// <remarks>
        /// This method duplicates the behaviour of the (non-public) <c>StorageConnectionString.FromConnectionString</c> method
        /// in the Azure storage API.
        /// This method is required to get the values of the 'AccountName' and 'AccountKey' connection string settings for
        /// explicit use by the storage API methods. The storage API method <c>CloudStorageAccount.FromConnectionString(string)</c>
        /// ought to do this, but doesn't setup the internal <c>StorageCredentials</c> instance correctly.
        /// </remarks>
        public IDictionary<string, string> AsSettings()
        {
            // A null resolved string throws NullReferenceException at Split.
            var connectionString = GetResolvedConnectionString();

            // Modified from StorageConnectionString.FromConnectionString().
            IDictionary<string, string> dictionary = new Dictionary<string, string>();
            // Empty segments from doubled or trailing semicolons are skipped, e.g. "A=1;;B=2;"
            // gives two settings.
            string[] strArray = connectionString.Split(new char[1] { ';' }, StringSplitOptions.RemoveEmptyEntries);
            foreach (string str in strArray)
            {
                // Splits at the first '=' only, so values may themselves contain '=', as base64
                // keys ending in "==" do.
                string[] strArray2 = str.Split(new char[1] { '=' }, 2);
                if (strArray2.Length != 2)
                {
                    throw new ArgumentException("Settings must be of the form \"name=value\".", "connectionString");
                }
                // Keys are compared case-sensitively and untrimmed, so "a" and "A" are distinct
                // settings.
                if (dictionary.ContainsKey(strArray2[0]))
                {
                    throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "Duplicate setting '{0}' found.", strArray2[0]), "connectionString");
                }
                dictionary.Add(strArray2[0], strArray2[1]);
            }

            return dictionary;
        }
    }
}
