/*
 * Abstract ActionResult base that holds an entity sequence, an optional file name, table storage
 * and per-caller display settings for subclasses, which must implement ExecuteResultAsync to write
 * the response.
 */
using Sylenix.CS.Universal.Classes;
using Sylenix.Serialization;
using Microsoft.AspNetCore.Http;
using Microsoft.AspNetCore.Mvc;
using QualaNor.Core.DbModels;
using QualaNor.Observable.Models;
using QualaNor.TableStorage;
using System.Collections.Generic;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace QualaNor.Core.Responses.Abstractions;

public abstract class DoseCsvResult<TEntity> : ActionResult where TEntity : DbEntity
{
    protected readonly DisplaySettings displaySettings;
    protected readonly string fileName;
    protected readonly ITableStorage tableStorage;
    /// <summary>
    /// Stored as given and not enumerated here, so a lazy sequence is first evaluated when a
    /// subclass executes the result.
    /// </summary>
    protected readonly IEnumerable<TEntity> records;
    /// <summary>
    /// Not readonly, unlike the other fields, so subclasses may change it after construction.
    /// </summary>
    protected bool calculateTotalRecords;

    public DoseCsvResult(IEnumerable<TEntity> records, QualaNor.Authentication.IAuthContext authContext, ITableStorage tableStorage, string fileName = null, bool calculateTotalRecords = true)
    {
        this.records = records;
        this.tableStorage = tableStorage;
        // Display settings are resolved once, from the auth context passed at construction.
        this.displaySettings = DisplaySettings.GetDisplaySettings(authContext);
        this.fileName = fileName;
        this.calculateTotalRecords = calculateTotalRecords;
    }

    public override abstract Task ExecuteResultAsync(ActionContext context);
}
