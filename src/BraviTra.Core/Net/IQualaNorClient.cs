/*
 * Contract for a disposable client bound to one server URI. It covers compatibility and licence
 * checks, finding out whether the system is configured, creating the first admin user, and logging
 * in with credentials or an access token. It also covers issue and return records and adding
 * users, sensors and activities. Issue and CheckCanIssue return an ApiResponse over object, while
 * Return carries a ReturnResponse payload. throwOnError defaults to false.
 */
using System;
using System.Threading.Tasks;
using Sylenix.CS.Universal.Classes;
using BraviTra.Core.Models.Settings;
using BraviTra.Core.ViewModels.Server;
using BraviTra.Core.ViewModels.Server.Responses;
using QualaNor.SensorTypes;
using BraviTra.Core.Models;

namespace BraviTra.Core.Net;

public interface IQualaNorClient : IDisposable
{
    Uri ServerUri { get; }

    Task AddActivity(Activity activity);

    Task AddSensor(Guid sensorTypeId, string serialNo);

    Task AddUser(User user);

    Task<ApiResponse<object>> CheckCanIssue(IssueReturnRecord record);

    Task<bool> CheckIsSystemConfigured();

    Task<ServerCompatibilityResult> CheckServerCompatibility(bool throwOnError = false);

    Task<ApiResponse> CheckServerLicense();

    Task<bool> CreateAdminUser(string username, string password);

    Task<string> GetAccessToken(ZoneItem zone);

    Task<Guid?> GetDefaultDoseLimitId();

    Task<IssueReturnInfo> GetIssueReturnInfo(AssetType assetType, string serialNo, int? issueCount = null);

    Task<LicenceInfo> GetServerLicense();

    Task<ApiResponse<object>> Issue(IssueReturnRecord record);

    Task<bool> LogIn(string accessToken);

    Task<bool> LogIn(string username, string password);

    Task<ApiResponse<ReturnResponse>> Return(IssueReturnRecord record);

    Task SaveSensor(Sensor sensor);

    Task<bool> SetSystemLicenceKey(string licenceKey);

    Task<ServerCompatibilityResult> ValidateServer(bool throwOnError = false);

    Task<ApiResponse> VerifyUserPin(Guid userID, string pin);
}
