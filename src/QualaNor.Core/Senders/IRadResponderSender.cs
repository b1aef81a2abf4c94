/*
 * Sends a RadResponderDataSetRequest to the given url with a TokenResponse access token, and
 * completes with a RadResponderDataSetResponse.
 */
using QualaNor.Core.Classes;
using QualaNor.Core.Classes.Models.RadResponder.Abstractions;
using QualaNor.Core.Senders.RadResponder;
using System.Threading.Tasks;

namespace QualaNor.Core.Senders
{
    public interface IRadResponderSender
    {
        public Task<RadResponderDataSetResponse> SendDataSet(RadResponderDataSetRequest radResponderRequest, TokenResponse accessToken, string url);
    }
}
