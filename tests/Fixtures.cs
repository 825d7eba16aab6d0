using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Text;
using ZallaRia.bean;
using ZallaRia.common;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;

namespace ZallaRia.Tests
{
    // Tests that bind the program's fixed ports or use the registry run one at a time.
    [CollectionDefinition("registry", DisableParallelization = true)]
    public class RegistryCollection { }

    /// <summary>
    /// Runs the expired-trial start last: it turns on the licence flag that every main window reads.
    /// </summary>
    public class ExpiredLast : ITestCaseOrderer
    {
        public IEnumerable<TTestCase> OrderTestCases<TTestCase>(IEnumerable<TTestCase> testCases) where TTestCase : ITestCase
        {
            return testCases.OrderBy(t => t.TestMethod.Method.Name.StartsWith("Expired") ? 1 : 0);
        }
    }

    internal static class Fixtures
    {
        /// <summary>A fresh share folder (with Download inside) saved as this PC's settings.</summary>
        public static string NewShare(string name)
        {
            string root = Path.Combine(Path.GetTempPath(), "zr-" + name + "-" + Guid.NewGuid().ToString("N").Substring(0, 6));
            Directory.CreateDirectory(Path.Combine(root, "Download"));
            Preference pref = new Preference();
            pref.update(Const.SettingIndex.ROOT, root);
            pref.update(Const.SettingIndex.DOWNLOAD, Path.Combine(root, "Download"));
            return root;
        }

        public static string Png(string path, int width, int height)
        {
            using (Bitmap bmp = new Bitmap(width, height))
            {
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.SteelBlue);
                bmp.Save(path, ImageFormat.Png);
            }
            return path;
        }

        /// <summary>A silent 8 kHz 16-bit mono WAV of the given length.</summary>
        public static string Wav(string path, int seconds)
        {
            int data = 8000 * 2 * seconds;
            using (BinaryWriter w = new BinaryWriter(File.Create(path)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF")); w.Write(36 + data); w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16); w.Write((short)1); w.Write((short)1); w.Write(8000); w.Write(16000); w.Write((short)2); w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data")); w.Write(data); w.Write(new byte[data]);
            }
            return path;
        }
    }
}
