/*
 * Grants a device access level by asking the device for an access code for a level and passphrase,
 * then writing the returned encrypted code back.
 */
using Sylenix.EpdReader.CommandLayer.TruDose;
namespace Sylenix.EpdReader.Extensions;

public static class EpdAccessLevelExtensions
{
    public static async Task SetAccessLevel(this EpdDevice device, TruDoseAccessLevel levelId, string passphrase, CancellationToken token)
    {
        var response = await device.GetAccessCode(token, levelId, passphrase).ConfigureAwait(false);
        // Nothing is written when access is already granted or the returned code is null or empty.
        if (response.IsAlreadyGranted)
            return;
        if ((response.EncryptedCode != null ? response.EncryptedCode.Length : 0) == 0)
            return;
        await device.WriteAccessLevel(token, response.EncryptedCode).ConfigureAwait(false);
    }
}
