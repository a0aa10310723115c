/*
 * Tests how FiltersINI sorts filter extensions into vector and bitmap lists. The install location
 * comes from the CONNECT_DRAW_APP environment variable. FormatsFor reads the lists in a fresh
 * AppDomain through a MarshalByRefObject proxy, then unloads the domain and clears the variable.
 * One test writes a filters.ini to read; the other points at an install with no file, to get the
 * defaults.
 */
using System;
using System.IO;
using Connect;
using Xunit;

namespace Connect.Tests
{
    public class FiltersINITests
    {
        /// <summary>
        /// FiltersINI reads its file once per application domain, so each case runs in a new one.
        /// </summary>
        public class Reader : MarshalByRefObject
        {
            public string[] Formats()
            {
                // Each list is joined with spaces, so two plain strings cross the domain boundary.
                return new[] { string.Join(" ", FiltersINI.VectorFormats), string.Join(" ", FiltersINI.BitmapFormats) };
            }
        }

        private static string[] FormatsFor(string drawAppPath)
        {
            // The variable is set before the domain is created. Environment variables are
            // process-wide, so code in the new domain sees the value.
            Environment.SetEnvironmentVariable("CONNECT_DRAW_APP", drawAppPath);
            // Reusing the current setup information lets the new domain resolve the test assembly
            // and its dependencies.
            AppDomain domain = AppDomain.CreateDomain("filters", null, AppDomain.CurrentDomain.SetupInformation);
            try
            {
                // CreateInstanceAndUnwrap returns a proxy, so Formats runs inside the new domain.
                Reader reader = (Reader)domain.CreateInstanceAndUnwrap(typeof(Reader).Assembly.FullName, typeof(Reader).FullName);
                return reader.Formats();
            }
            finally
            {
                AppDomain.Unload(domain);
                Environment.SetEnvironmentVariable("CONNECT_DRAW_APP", null);
            }
        }

        [Fact]
        public void SortsTheFileExtensionsIntoVectorAndBitmapLists()
        {
            string temp = Path.Combine(Path.GetTempPath(), "connect-filters-" + Guid.NewGuid().ToString("N"));
            string drawApp = Path.Combine(temp, "install", "Programs", "draw.exe");
            // The same expression FiltersINI uses: a Config folder on Windows.
            string ini = Path.GetDirectoryName(Path.GetDirectoryName(drawApp)) + "\\Config\\filters.ini";
            Directory.CreateDirectory(Path.GetDirectoryName(ini));
            // The expected vector list, ".CDR .SVG .EPS .PNG", comes from the Vector and Both
            // sections in file order, upper-cased, without "*" or the empty entry after the
            // trailing ";". Bitmap gives only ".TIF", and the ".wav" of Other appears in neither
            // list. In Both, FilterCapability1 comes before Extensions.
            File.WriteAllLines(ini, new[]
            {
                "[Vector]", "Extensions=*.cdr;*.svg;", "FilterCapability1=0x00200000",
                "[Both]", "FilterCapability1=0x00228000", "Extensions=*.eps;*.png",
                "[Bitmap]", "Extensions=*.tif;*.txt;*.ttf;*.svg", "FilterCapability1=0x00020000",
                "[Other]", "Extensions=*.wav", "FilterCapability1=0x00000001",
            });
            try
            {
                string[] formats = FormatsFor(drawApp);

                Assert.Equal(".CDR .SVG .EPS .PNG", formats[0]);
                Assert.Equal(".TIF", formats[1]);
            }
            finally
            {
                Directory.Delete(temp, true);
            }
        }

        [Fact]
        public void WithoutTheFileTheDefaultsAreUsed()
        {
            // This install folder is never created, so no filters.ini exists.
            string[] formats = FormatsFor(Path.Combine(Path.GetTempPath(), "connect-none", "Programs", "draw.exe"));

            Assert.Equal(".CDR .CMX .AI .PDF", formats[0]);
            Assert.Equal(".JPG .BMP .GIF .PNG", formats[1]);
        }
    }
}
