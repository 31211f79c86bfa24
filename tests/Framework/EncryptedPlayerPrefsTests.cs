/*
 * Writes a value through EncryptedPlayerPrefs and reads it back. It checks that the raw
 * PlayerPrefs entry doesn't hold the plain text, and that both an absent key and a plain entry
 * give back the caller's default.
 */
using Pelnevia.Framework.Helper;
using UnityEngine;
using Xunit;

namespace Downhill.Tests.Framework
{
    public class EncryptedPlayerPrefsTests
    {
        [Fact]
        public void StoresEncryptedAndReadsBackWithDefaultsForMissingOrForeignEntries()
        {
            TestEngine.Boot();
            EncryptedPlayerPrefs.SetString("usr_settings", "{\"language\":\"de\"}");

            Assert.Equal("{\"language\":\"de\"}", EncryptedPlayerPrefs.GetString("usr_settings", ""));
            Assert.DoesNotContain("language", PlayerPrefs.GetString("usr_settings"));
            Assert.Equal("none", EncryptedPlayerPrefs.GetString("missing", "none"));
            PlayerPrefs.SetString("plain", "not encrypted");
            // A value written straight to PlayerPrefs isn't readable as an encrypted entry, so the
            // default comes back.
            Assert.Equal("none", EncryptedPlayerPrefs.GetString("plain", "none"));
        }
    }
}
