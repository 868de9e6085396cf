/*
 * Tests the licence locker by running this test assembly as a program in a separate application
 * domain. Main either reports through its exit value whether the machine is unlocked, or, when
 * given any argument, stores a request code in the domain's data. RunAsProgram copies that code
 * into the static field code. The tests check the settings file a fresh machine gets, decrypt the
 * request code with the locker's non-public key and IV to read its layout, and round-trip a
 * response code.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using Xunit;
using Zendeza.Common;
using Zendeza.Common.CodeToUnlock;

namespace Zendeza.Tests.Licence
{
    public class CodeLockerTests
    {
        /// <summary>
        /// Reads a non-public static string field of CodeLocker by reflection. A name that matches
        /// no field makes GetField return null, so the call throws a NullReferenceException.
        /// </summary>
        static string Const(string name) =>
            (string)typeof(CodeLocker).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);

        // The locker names its settings file after the entry assembly, which a test host lacks:
        // the check runs as this assembly's entry point in a domain of its own.
        static readonly byte[] Mac = { 0x00, 0x1A, 0x2B, 0x3C, 0x4D, 0x5E };
        static readonly byte[] Param = { 1, 2, 3, 4, 5, 6, 7, 8 };

        public static int Main(string[] args)
        {
            var locker = new CodeLocker(ZendezaApplicationCode.BackgroundTransfer, "2.3.1");
            if (args.Length == 0)
                return locker.IsUnlocked() ? 0 : 1;
            // The code goes back through the domain's data because each domain has its own copy of
            // static fields, so setting code here would not reach the caller.
            AppDomain.CurrentDomain.SetData("code", locker.GetCodeToUnlock(Mac, Param));
            // A parameter of 6 bytes instead of the 8 used above must be rejected. A failed
            // assertion here throws out of Main into ExecuteAssembly.
            Assert.Throws<ArgumentException>(() => locker.GetCodeToUnlock(Mac, new byte[6]));
            return 0;
        }

        static int RunAsProgram(params string[] args)
        {
            var domain = AppDomain.CreateDomain("licence", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // ExecuteAssembly runs Main with args and returns its exit value. The data must be
                // read before finally unloads the domain.
                int exit = domain.ExecuteAssembly(typeof(CodeLockerTests).Assembly.Location, args);
                code = (string)domain.GetData("code");
                return exit;
            }
            finally
            {
                AppDomain.Unload(domain);
            }
        }

        /// <summary>
        /// Set on every run of RunAsProgram, and null when Main took the no-argument path.
        /// </summary>
        static string code;

        [Fact]
        public void FreshMachineIsLocked()
        {
            // Deleting this folder makes the machine look fresh. The locker then writes its
            // settings file there, named after the entry assembly.
            string folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "Zendeza");
            if (Directory.Exists(folder))
                Directory.Delete(folder, true);

            Assert.Equal(1, RunAsProgram());
            Assert.True(File.Exists(Path.Combine(folder, "Zendeza.Tests.xml")));
        }

        [Fact]
        public void RequestCodeDecryptsToApplicationVersionAndMac()
        {
            Assert.Equal(0, RunAsProgram("request"));
            byte[] plain = Crypting.DecryptFromStringBase64(code, Const("stringKey"), Const("stringIv"));

            // The layout follows from the offsets: bytes 0–1 hold the application code as Int16,
            // 2–17 the version padded to 16 ASCII characters, 18–23 the MAC and 24–31 the
            // parameter.
            Assert.Equal((short)ZendezaApplicationCode.BackgroundTransfer, BitConverter.ToInt16(plain, 0));
            Assert.Equal("2.3.1", Encoding.ASCII.GetString(plain, 2, 16).Trim());
            Assert.Equal(Mac, plain.Skip(18).Take(6));
            Assert.Equal(Param, plain.Skip(24).Take(8));
        }

        [Fact]
        public void ResponseCodeCarriesTheRequestParameter()
        {
            byte[] mac = { 1, 2, 3, 4, 5, 6 };
            byte[] param = { 9, 8, 7, 6, 5, 4, 3, 2 };
            var built = new ResponseCodeUnlocked(mac, ZendezaApplicationCode.MicCameraControl, "4.0", ZendezaLicenseType.Trial, param);
            // Parsing the built code back must restore every field, the parameter included.
            var read = new ResponseCodeUnlocked(built.CodeUnlocked);

            Assert.Equal(mac, read.MacAddress);
            Assert.Equal(ZendezaApplicationCode.MicCameraControl, read.ApplicationCode);
            Assert.Equal("4.0", read.ApplicationVersion);
            Assert.Equal(ZendezaLicenseType.Trial, read.LicenseType);
            Assert.Equal(param, read.Param);
        }
    }
}
