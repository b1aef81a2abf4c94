/*
 * Finishes an issue/return session: serial readers get their default options restored, then, if
 * EPD beeps are enabled and an EPD is present, the reader ends the session with an error or OK
 * beep.
 */
namespace BraviTra.Core.Extensions
{
    using Sylenix.EpdReader.Serial;
    using Sylenix.ElectronicDosemeter;
    using BraviTra.Core.Classes;
    using System.Threading;
    using System.Threading.Tasks;

    public static class IssueReturnSessionExtensions
    {

        public static async Task EndSession( this IssueReturnSession session, bool processFailed, CancellationToken cancellationToken )
        {
            var isEpdBeepEnabled = Settings.Instance.IsEpdBeepEnabled;

            // Reader options are restored whether or not beeping is enabled, and before the
            // reader's EndSession call.
            if( session.Reader is SerialEpdReader serialReader )
            {
                serialReader.RestoreDefaultEpdReaderOptions();
            }

            // With beeps disabled, or with no EPD in the session, the reader's EndSession is not
            // called at all.
            if( isEpdBeepEnabled )
            {
                var epd = session.Epd;
                if( epd != null )
                {
                    var beepType = processFailed ? DosemeterBeep.Error : DosemeterBeep.Ok;
                    await session.Reader.EndSession(epd, cancellationToken, beepType, true)
                        .ConfigureAwait( false );
                }
            }
        }
    }
}
