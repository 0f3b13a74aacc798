/*
 * Checks that ExitWindows.MyExitWindows hands its flags to ExitWindowsEx and returns true, and
 * returns false when the shutdown privilege is withheld through an environment variable or when
 * ExitWindowsEx refuses the flags. TakeExitFlags reports which flags were last accepted.
 */
using System;
using System.Runtime.InteropServices;
using Xunit;
using static ElneBex.ExitWindows.EixtWindowsType;

namespace ElneBex
{
    public class ExitWindowsTests
    {
        // The stand-in's record of the last exit that ExitWindowsEx accepted, -1 for none.
        [DllImport("libwinapi.so")]
        private static extern int TakeExitFlags();

        [Fact]
        public void RequestsTheExitWithTheGivenFlags()
        {
            Assert.True(ExitWindows.MyExitWindows(EWX_REBOOT | EWX_FORCE));
            // The recorded value must equal both flags OR-ed together, proving they pass through
            // unchanged.
            Assert.Equal((int)(EWX_REBOOT | EWX_FORCE), TakeExitFlags());
        }

        [Fact]
        public void RefusesWithoutThePrivilegeOrWithFlagsThatExitWindowsExRefuses()
        {
            // The finally block clears the variable even if the assertion fails, so later calls
            // get the privilege again.
            Environment.SetEnvironmentVariable("ELNEBEX_NO_SHUTDOWN_PRIVILEGE", "1");
            try { Assert.False(ExitWindows.MyExitWindows(EWX_SHUTDOWN)); }
            finally { Environment.SetEnvironmentVariable("ELNEBEX_NO_SHUTDOWN_PRIVILEGE", null); }
            // -1 confirms that no exit was accepted while the privilege was withheld.
            Assert.Equal(-1, TakeExitFlags());

            Assert.False(ExitWindows.MyExitWindows((ExitWindows.EixtWindowsType)0x40));
        }
    }
}
