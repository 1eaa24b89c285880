/*
 * Saves config files with FileScriptParser and loads them back, checking what a load keeps and
 * what it drops. Each test gets its own temporary directory, made in the field initializer and
 * deleted with its contents in Dispose; xUnit builds a new instance for every test. FilledParser
 * gives every public field a value that differs by position and adds two named keys. The first
 * test saves under one culture, loads under another and compares field by field. The second test
 * checks that a failed load reports an error and that loading a file without keys clears the keys
 * of the file loaded before it.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using Xunit;

namespace TelviLix.Tests
{
    public class ConfigFileTests : IDisposable
    {
        private readonly string _dir = Directory.CreateTempSubdirectory("telvilix-cfg-").FullName;

        public void Dispose()
        {
            Directory.Delete(_dir, true);
        }

        /// <summary>
        /// Each value comes from the field's position, so fields of the same type still differ: the
        /// field at index 4 gets 0.5 if it is a float or double, -5 if it is a short, and 5
        /// converted to its type otherwise. Every string field gets "0x1A".
        /// </summary>
        private static FileScriptParser FilledParser()
        {
            FileScriptParser p = new FileScriptParser();
            FieldInfo[] fields = typeof(FileScriptParser).GetFields();
            for (int i = 0; i < fields.Length; i++)
            {
                Type t = fields[i].FieldType;
                object v = t == typeof(string) ? "0x1A"
                    : t == typeof(float) ? 0.1f * (i + 1)
                    : t == typeof(double) ? 0.1 * (i + 1)
                    : t == typeof(short) ? -(i + 1)
                    : i + 1;
                // ChangeType turns the boxed int or floating value into the field's exact type,
                // such as byte or ushort, and it does so without regard to the current culture.
                fields[i].SetValue(p, Convert.ChangeType(v, t, CultureInfo.InvariantCulture));
            }
            p.SetParamDict(new Dictionary<string, string> { { "LcpDa", "63" }, { "LtpSel", "1" } });
            return p;
        }

        [Fact]
        public void SavedConfigLoadsBackEveryFieldAndNamedKey()
        {
            string path = Path.Combine(_dir, "a.pfd");
            FileScriptParser saved = FilledParser();
            FileScriptParser loaded = new FileScriptParser();
            // Saved where the decimal separator is a comma, loaded where it is a point.
            CultureInfo culture = CultureInfo.CurrentCulture;
            try
            {
                CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                Assert.Equal(0, saved.SaveConfig(path));
                CultureInfo.CurrentCulture = new CultureInfo("en-US");
                Assert.Equal(0, loaded.LoadConfig(path));
            }
            finally
            {
                // Restored in finally, so a failed assertion does not leave later tests running
                // under de-DE or en-US.
                CultureInfo.CurrentCulture = culture;
            }

            foreach (FieldInfo f in typeof(FileScriptParser).GetFields())
            {
                // Equals on boxed floats is exact, so any rounding or comma-for-point mix-up in
                // the file fails here.
                Assert.Equal(f.GetValue(saved), f.GetValue(loaded));
            }
            // Pins the field count, so adding or removing a public field fails the test until this
            // number is changed.
            Assert.Equal(157, typeof(FileScriptParser).GetFields().Length);
            Assert.Equal("0x1A", loaded.m_strSlaveId);
            Assert.Equal("63", loaded.GetValue("LcpDa"));
            Assert.Equal("1", loaded.GetValue("LtpSel"));
            Assert.Null(loaded.GetValue("NoSuchKey"));
        }

        [Fact]
        public void MissingFileFailsAndKeysOfThePreviousFileAreDropped()
        {
            FileScriptParser p = new FileScriptParser();
            Assert.NotEqual(0, p.LoadConfig(Path.Combine(_dir, "missing.pfd")));

            string withKeys = Path.Combine(_dir, "keys.pfd");
            string withoutKeys = Path.Combine(_dir, "nokeys.pfd");
            FilledParser().SaveConfig(withKeys);
            new FileScriptParser().SaveConfig(withoutKeys);
            p.LoadConfig(withKeys);
            // The second load still returns 0, and LcpDa from the earlier file must not survive
            // it.
            Assert.Equal(0, p.LoadConfig(withoutKeys));
            Assert.Null(p.GetValue("LcpDa"));
        }
    }
}
