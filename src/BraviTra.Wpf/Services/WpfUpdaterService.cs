/*
 * Installs updates found on removable storage. A device offers one when it holds the MSI at
 * INSTALLER_PATH and that MSI's ProductVersion, read through the Windows Installer COM object, is
 * higher than the running package version. Update takes the first such device and requires the
 * embedded certificate to pass ValidateCertificate, the Authenticode signature to pass
 * WinVerifyTrust, and the subject name to equal VALID_SUBJECT. It returns a localized error result
 * at the first failure. Otherwise it writes a temporary batch script that waits for this process
 * to end, runs msiexec, then relaunches the app or reboots in kiosk mode, and exits the process.
 */
using Sylenix.Logging;
using Microsoft.Extensions.Logging;
using Microsoft.Win32;
using BraviTra.Core.Extensions;
using BraviTra.Core.Services.Storage;
using BraviTra.Resources;
using QualaNor.Client.Shared.Interfaces;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using UpdaterService = BraviTra.Core.Services.UpdaterService;

namespace BraviTra.Wpf.Services
{
    public class WpfUpdaterService : UpdaterService
    {
        private readonly RemovableStorageWatcher storageWatcher;
        private readonly Version version;
        /// <summary>
        /// Set just before the installer script is launched; nothing here resets it, since the
        /// process exits right afterwards.
        /// </summary>
        private bool isUpdating;

        /// <summary>
        /// Appended to a device's FolderPath by plain concatenation, so a FolderPath of "E:\"
        /// becomes "E:\Win10\BraviTra.Installer.msi". The path only resolves when FolderPath ends
        /// with a separator.
        /// </summary>
        private const string INSTALLER_PATH = @"Win10\BraviTra.Installer.msi";
        /// <summary>
        /// Compared ordinally, case included, against "CN=" plus the certificate's simple name.
        /// </summary>
        private const string VALID_SUBJECT = "CN=Sylenix Data Management";
        private static ILogger log => LogHelper.GetLogger<WpfUpdaterService>();

        // man msiexec states the return code of these exit codes are always success
        private const int ERROR_SUCCESS_REBOOT_REQUIRED = 3010;
        private const int ERROR_SUCCESS_REBOOT_INITIATED = 1641;
        private const int ERROR_SUCCESS = 0;
        /// <summary>
        /// Not an msiexec code; it is this process's own exit code when it quits so the installer
        /// can run.
        /// </summary>
        private const int ERROR_APPLICATION_EXIT_FOR_UPGRADE = 255;

        public WpfUpdaterService(
            RemovableStorageWatcher storageWatcher,
            IPackageInformationService packageInformation)
        {
            this.storageWatcher = storageWatcher;
            this.version = packageInformation.Version;
        }

        /// <summary>
        /// True when any attached device passes the private IsUpdateAvailable check. Devices are
        /// probed in order and probing stops at the first match.
        /// </summary>
        public override async Task<bool> IsUpdateAvailable()
        {
            return
                (await storageWatcher.GetDevices())
                .Any(this.IsUpdateAvailable);
        }

        public override bool IsUpdating()
        {
            return isUpdating;
        }

        public override async Task<UpdateResult> Update(CancellationToken token)
        {
            log.Info(m => m("Starting update process."));
            // Uses the same predicate as IsUpdateAvailable(), so the file and version checks run
            // again here instead of relying on an earlier call.
            var usbStorageDevice = (await storageWatcher.GetDevices()).FirstOrDefault(IsUpdateAvailable);
            var installerPath = $"{usbStorageDevice.FolderPath}{INSTALLER_PATH}";
            log.Info(m => m("Update using installer {0}.", installerPath));

            // CreateFromSignedFile only extracts the certificate embedded in the file and does not
            // prove that the contents match the signature, which is why VerifyFileSignature also
            // runs below.
            var cert = new X509Certificate2(X509Certificate.CreateFromSignedFile(installerPath));
            bool isValid = cert.ValidateCertificate(out string errorsAndWarnings);

            var logLevel = isValid ? LogLevel.Information : LogLevel.Error;

            // log the certificate info and validation results for easier troubleshooting
            log.Log(logLevel, m => m("The certificate received from '{0}' is {1}.\r\n" +
                            "\tPolicy Errors: {2}\r\n" +
                            "\tCertificate Info:\r\n" +
                            "\t\tIssuer: {3}\r\n" +
                            "\t\tSubject: {4}\r\n" +
                            "\t\tThumbprint: {5}\r\n" +
                            "\t\tSerial Number: {6}\r\n" +
                            "\t\tVersion: {7}\r\n" +
                            "\t\tValid From: {8}\r\n" +
                            "\t\tValid Until: {9}\r\n" +
                            "\t\tPublic Key: {10}\r\n" +
                            "\t\tSignature Algorithm: {11}\r\n" +
                            "\t\tHas Private Key: {12}\r\n" +
                            "\t\tFriendly Name: {13}",
                            installerPath, isValid ? "valid" : "invalid", errorsAndWarnings, cert.Issuer, 
                            cert.Subject, cert.Thumbprint, cert.SerialNumber, cert.Version, cert.NotBefore,
                            cert.NotAfter, cert.PublicKey.Oid.FriendlyName, cert.SignatureAlgorithm?.FriendlyName,
                            cert.HasPrivateKey, cert.FriendlyName));

            if (!isValid)
            {
                log.Error(m => m("Invalid signing certificate on file {0}. {1}", installerPath, errorsAndWarnings));
                return new UpdateResult($"{string.Format(LocalizedText.UpdaterService_Error_InvalidCertificate, installerPath, errorsAndWarnings)}");
            }

            // Zero from WinVerifyTrust means the signature verified; any other value is treated as
            // failure and reported as eight hex digits.
            int signatureStatus = VerifyFileSignature(installerPath);
            if (signatureStatus != 0)
            {
                string signatureError = $"WinVerifyTrust returned 0x{signatureStatus:X8}.";
                log.Error(m => m("Invalid signature on file {0}. {1}", installerPath, signatureError));
                return new UpdateResult($"{string.Format(LocalizedText.UpdaterService_Error_InvalidCertificate, installerPath, signatureError)}");
            }

            // GetNameInfo with SimpleName yields the subject's common name, so a subject of "CN=X,
            // O=Y" is compared as "CN=X" and extra subject fields do not affect the match.
            if (!string.Equals("CN=" + cert.GetNameInfo(X509NameType.SimpleName, false), VALID_SUBJECT, StringComparison.Ordinal))
            {
                log.Error(m => m("Invalid signing certificate on file {0}. Invalid issuer in subject: {1}",
                    installerPath, cert.Subject));
                return new UpdateResult($"{string.Format(LocalizedText.UpdaterService_Error_InvalidCertificateIssuer, installerPath)}");
            }

            // Set only after every check passes, so a rejected installer leaves IsUpdating false.
            isUpdating = true;

            // Kiosk mode decides whether the script reboots the machine or relaunches this
            // executable after installing.
            var isKioskModeEnabled = ((App)Xamarin.Forms.Application.Current).IsKioskModeEnabled;

            return await StartInstallerProcess(installerPath, isKioskModeEnabled);
        }

        #region Private Methods

        [DllImport("wintrust.dll", ExactSpelling = true, CharSet = CharSet.Unicode)]
        private static extern int WinVerifyTrust(IntPtr hwnd, [MarshalAs(UnmanagedType.LPStruct)] Guid pgActionID, IntPtr pWVTData);

        // Verifies the Authenticode signature of the file against its contents (WINTRUST_ACTION_GENERIC_VERIFY_V2).
        private static int VerifyFileSignature(string filePath)
        {
            var action = new Guid("00AAC56B-CD44-11d0-8CC2-00C04FC295EE");
            // Offsets are computed by hand to match the native WINTRUST_FILE_INFO and
            // WINTRUST_DATA layouts for pointer size p, and Align rounds up to a multiple of p. On
            // 64-bit: fileInfoSize 32, unionOffset Align(36) = 40, stateActionOffset 48,
            // stateDataOffset Align(52) = 56, provFlagsOffset 72, dataSize Align(80) + 8 = 88. On
            // 32-bit the same steps give 16, 24, 28, 32, 40 and 52.
            int p = IntPtr.Size;
            int Align(int offset) => (offset + p - 1) / p * p;

            int fileInfoSize = 4 * p;
            int unionOffset = Align(3 * p + 12);
            int stateActionOffset = unionOffset + p;
            int stateDataOffset = Align(stateActionOffset + 4);
            int provFlagsOffset = stateDataOffset + 2 * p;
            int dataSize = Align(provFlagsOffset + 8) + p;

            IntPtr path = Marshal.StringToHGlobalUni(filePath);
            IntPtr fileInfo = Marshal.AllocHGlobal(fileInfoSize);
            IntPtr data = Marshal.AllocHGlobal(dataSize);
            try
            {
                // AllocHGlobal leaves memory uninitialized, so both blocks are zeroed first and
                // every field not written below reads as null or zero.
                for (int i = 0; i < fileInfoSize; i++) Marshal.WriteByte(fileInfo, i, 0);
                for (int i = 0; i < dataSize; i++) Marshal.WriteByte(data, i, 0);

                // File info holds its size at offset 0 and the path pointer at offset p; the file
                // handle and known-subject fields stay zero.
                Marshal.WriteInt32(fileInfo, 0, fileInfoSize);
                Marshal.WriteIntPtr(fileInfo, p, path);

                Marshal.WriteInt32(data, 0, dataSize);
                Marshal.WriteInt32(data, 3 * p, 2);              // WTD_UI_NONE
                Marshal.WriteInt32(data, 3 * p + 4, 0);          // WTD_REVOKE_NONE
                Marshal.WriteInt32(data, 3 * p + 8, 1);          // WTD_CHOICE_FILE
                Marshal.WriteIntPtr(data, unionOffset, fileInfo);
                Marshal.WriteInt32(data, stateActionOffset, 1);  // WTD_STATEACTION_VERIFY
                Marshal.WriteInt32(data, provFlagsOffset, 0x1010); // WTD_REVOCATION_CHECK_NONE | WTD_CACHE_ONLY_URL_RETRIEVAL

                // The verify call leaves state data in the struct. Switching the state action and
                // calling again releases it; that second result is ignored and only the verify
                // status is returned.
                int status = WinVerifyTrust(IntPtr.Zero, action, data);

                Marshal.WriteInt32(data, stateActionOffset, 2);  // WTD_STATEACTION_CLOSE
                WinVerifyTrust(IntPtr.Zero, action, data);

                return status;
            }
            finally
            {
                // Freed only after both calls, since the data block points at fileInfo and
                // fileInfo points at the path string.
                Marshal.FreeHGlobal(data);
                Marshal.FreeHGlobal(fileInfo);
                Marshal.FreeHGlobal(path);
            }
        }

        /// <summary>
        /// An installer counts as newer only when its version is strictly greater, so an equal
        /// version returns false. The empty Version (0.0) returned when the Installer type is
        /// missing also returns false.
        /// </summary>
        private bool IsUpdateAvailable(RemovableStorageDevice usbStorageDevice)
        {
            string filePath = usbStorageDevice.FolderPath + WpfUpdaterService.INSTALLER_PATH;

            // check if installer file exists
            if (!File.Exists(filePath))
            {
                log.Info(m => m("Installer file not found, so no update available on this USB device. (filePath: {0})", filePath));
                return false;
            }

            // check if installer version > current version
            var installerVersion = GetInstallerVersion(filePath);
            if (installerVersion <= version)
            {
                log.Info(m => m("Installer version ({0}) is not greater than current version ({1}), so no update is available. (filePath: {2})", installerVersion, version, filePath));
                return false;
            }

            log.Info(m => m("Installer version ({0}) is greater than current version ({1}), so update is available. (filePath: {2})", installerVersion, version, filePath));
            return true;
        }

        /// <summary>
        /// Writes a uniquely named .cmd file in the temp folder, starts it hidden, then ends this
        /// process with ERROR_APPLICATION_EXIT_FOR_UPGRADE. Environment.Exit does not return, so
        /// the caller does not receive the result.
        /// </summary>
        private async Task<UpdateResult> StartInstallerProcess(string installerPath, bool isKioskModeEnabled)
        {
            log.Info(m => m("Starting installer process with kill and restart for {0}", installerPath));

            var result = new UpdateResult();

            var currentProcess = Process.GetCurrentProcess();
            string tempBatchPath = Path.Combine(Path.GetTempPath(), $"{Guid.NewGuid().ToString()}.cmd");

            // prepare the installer command
            var installerCmd = $"msiexec /i \"{installerPath}\" /passive";

            // prepare the  restart command
            var currentProcessPath = currentProcess.MainModule.FileName;
            var currentExeFileName = Path.GetFileName(currentProcessPath);
            var currentFolder = Path.GetDirectoryName(currentProcessPath);
            // cmd's cd does not switch drives, so the restart command changes drive first;
            // "C:\Apps\X.exe" gives drive "C:", folder "C:\Apps" and file "X.exe".
            var currentDrive = Path.GetPathRoot(currentProcessPath).TrimEnd('\\');
            var restartCmd = isKioskModeEnabled ? "shutdown /r /t 0" :
                 $@"{currentDrive} && cd ""{currentFolder}"" && START """" /B ""{currentExeFileName}""";

            var processId = currentProcess.Id.ToString();

            using (FileStream fs = new FileStream(tempBatchPath, FileMode.Create, FileAccess.ReadWrite, FileShare.None, 4096, true))
            {
                // The wait loop polls tasklist once a second for this process id, which findstr
                // matches as a whole word via \< and \>. On the 90th pass (about 89 seconds) it
                // exits with code 1, so the install is skipped. Delayed expansion lets !counter!
                // be re-read on each pass.
                using (var writer = new StreamWriter(fs, new UTF8Encoding(false)))
                {
                    // wait for the process id to be finished
                    var waitCmd = $@"
                            set /A counter=0                       
                            setlocal ENABLEDELAYEDEXPANSION
                            :loop
                            set /A counter=!counter!+1
                            if !counter! == 90 (
                                exit /b 1
                            )
                            tasklist | findstr ""\<{processId}\>"" > nul
                            if not errorlevel 1 (
                                timeout /t 1 > nul
                                goto :loop
                            )";

                    // The script logs each stage to its own path plus ".log" and switches the
                    // console to code page 65001 to match the BOM-less UTF-8 file. It runs the
                    // install and restart commands in sequence without checking msiexec's exit
                    // code.
                    await writer.WriteAsync(
                        $@"
                        @echo off
                        chcp 65001 > nul
                        echo Waiting for process exit > %~f0.log
                        {waitCmd}
                        :install
                        echo Installing application >> %~f0.log
                        {installerCmd}
                        :afterinstall
                        echo Reboot/Launching application >> %~f0.log
                        {restartCmd.Trim()}
                        endlocal");
                    writer.Close();
                }
            }

            // The script runs without a visible console and is not waited for.
            var proc = new Process
            {
                StartInfo =
                {
                    FileName = tempBatchPath,
                    WindowStyle = ProcessWindowStyle.Hidden,
                    UseShellExecute = false,
                    CreateNoWindow = true
                }
            };

            proc.Start();

            log.Info(m => m("Installer process started. Exiting application."));

            // Ending the process lets the script's tasklist loop see the id vanish and move on to
            // msiexec.
            Environment.Exit(ERROR_APPLICATION_EXIT_FOR_UPGRADE);
            return result;
        }

        /// <summary>
        /// Reads ProductVersion from the MSI's Property table through late-bound COM calls:
        /// OpenDatabase, OpenView with the query, Execute, Fetch, then StringData of field 1.
        /// Returns 0.0 when the Installer ProgID is not registered. COM failures and an unparsable
        /// version propagate as exceptions, and each object obtained is released in the finally
        /// block.
        /// </summary>
        private Version GetInstallerVersion(string msiPath)
        {
            Version version = new Version();

            Type installerType = Type.GetTypeFromProgID("WindowsInstaller.Installer");

            if (installerType == null)
            {
                log.Warn(m => m("Failed to get the Installer type for {0}. May not be supported on this plaform. Updates disabled.", msiPath));
                return version;
            }

            object installerDatabase = null;
            object viewObject = null;
            object installerObject = null;
            object recordObject = null;

            try
            {
                installerObject = Activator.CreateInstance(installerType);

                installerDatabase = installerType.InvokeMember("OpenDatabase",
                        BindingFlags.InvokeMethod,
                        null,
                        installerObject,
                        new object[] { msiPath, 0 });

                viewObject = installerDatabase.GetType().InvokeMember("OpenView",
                        BindingFlags.InvokeMethod,
                        null,
                        installerDatabase,
                        new object[] { "SELECT `Value` FROM `Property` WHERE `Property`='ProductVersion'" });

                viewObject.GetType().InvokeMember("Execute",
                        BindingFlags.InvokeMethod,
                        null,
                        viewObject,
                        null);

                recordObject = viewObject.GetType().InvokeMember("Fetch",
                        BindingFlags.InvokeMethod,
                        null,
                        viewObject,
                        null);

                string productVersion = (string)recordObject.GetType().InvokeMember("StringData",
                        BindingFlags.GetProperty,
                        null,
                        recordObject,
                        new object[] { 1 });

                version = Version.Parse(productVersion);
                log.Debug(m => m("Found installer at {0} with version: {1}", msiPath, version));
            }
            finally
            {
                // Released in reverse order of creation, so each object is freed before the one it
                // came from.
                if (recordObject != null)
                {
                    Marshal.ReleaseComObject(recordObject);
                }
                if (viewObject != null)
                {
                    Marshal.ReleaseComObject(viewObject);
                }
                if (installerDatabase != null)
                {
                    Marshal.ReleaseComObject(installerDatabase);
                }
                if (installerObject != null)
                {
                    Marshal.ReleaseComObject(installerObject);
                }
            }

            return version;
        }
        #endregion
    }
}
