using Newtonsoft.Json;
using System.Collections.Generic;
using Microsoft.EntityFrameworkCore;
using System;
using QualaNor.Observable.Models;
using Sylenix.CS.Attributes;
using QualaNor.Core.Resources;

namespace QualaNor.Core.DbModels.Abstract
{
    /// <summary>
    /// Top-level grouping that owns users, events, assets and triggers.
    /// </summary>
    public abstract class Scope : DbEntity
    {
        /// <summary>
        /// Collections start empty so a new scope can be filled without null checks.
        /// </summary>
        public Scope()
        {
            users = new List<User>();
            events = new List<TelemetryEvent>();
            assets = new List<Asset>();
            triggers = new List<EventTrigger>();
        }

        [Display("Scope_Name", typeof(LocalizedText))]
        public string Name { get; set; }

        [Display("Scope_ContactName", typeof(LocalizedText))]
        public string ContactName { get; set; }

        [Display("Scope_EmailAddress", typeof(LocalizedText))]
        public string EmailAddress { get; set; }

        [Display("Scope_Telephone", typeof(LocalizedText))]
        public string Telephone { get; set; }

        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        [Display("Scope_Address", typeof(LocalizedText))]
        public virtual Address Address { get; set; }

        /// <summary>
        /// Null means the scope has no address.
        /// </summary>
        public Guid? AddressId { get; set; }

        /// <summary>
        /// Stored as given. Nothing here checks its format or uniqueness.
        /// </summary>
        [Display("Scope_AssetIdPrefix", typeof(LocalizedText))]
        public string AssetIdPrefix { get; set; }

        /// <summary>
        /// Backing fields let the ORM assign its own collection instances while new objects keep
        /// non-null defaults.
        /// </summary>
        ICollection<User> users;
        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual ICollection<User> Users
        {
            get
            {
                return users;
            }
            set
            {
                users = value;
            }
        }

        ICollection<TelemetryEvent> events;
        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual ICollection<TelemetryEvent> Events
        {
            get
            {
                return events;
            }
            set
            {
                events = value;
            }
        }

        ICollection<Asset> assets;
        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual ICollection<Asset> Assets
        {
            get
            {
                return assets;
            }
            set
            {
                assets = value;
            }
        }

        ICollection<EventTrigger> triggers;
        /// <summary>
        /// This property is decorated with JsonIgnore to prevent a cyclical reference which
        /// may occur if Sesrialised in the REST API V1
        /// </summary>
        [JsonIgnore]
        public virtual ICollection<EventTrigger> Triggers
        {
            get
            {
                return triggers;
            }
            set
            {
                triggers = value;
            }
        }

    }
}
