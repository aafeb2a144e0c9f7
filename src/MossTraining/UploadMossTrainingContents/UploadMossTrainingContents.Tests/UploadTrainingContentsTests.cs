/*
 * Runs the UploadMossTrainingContents executable under Mono in a fresh temporary folder and checks
 * which files end up in the hive's training catalog. Upload writes each input file with its own
 * relative path as its text, so a catalog file's content shows which source it came from. It then
 * optionally runs a stub script that registers the hive, and runs the executable through Start.
 * The exit code must be 0 with a hive and 1 without.
 */
using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Microsoft.ShaepointTrainingKit.Tools
{
    public class UploadTrainingContentsTests
    {
        /// <summary>
        /// Four levels up from the test output directory, where the executable's project folder is
        /// looked up.
        /// </summary>
        static readonly string Projects = AppContext.BaseDirectory + "../../../../";
        const string Catalog = "hive/template/features/MossTraining/catalog/";

        // Starts a program in folder as the README does, with Mono's registry kept in that folder.
        static int Start(string folder, string program, params string[] args)
        {
            var info = new ProcessStartInfo(program, args) { WorkingDirectory = folder };
            info.Environment["MONO_REGISTRY_PATH"] = folder + "/registry";
            info.Environment["MONO_IOMAP"] = "all";
            using var process = Process.Start(info);
            process.WaitForExit();
            return process.ExitCode;
        }

        // Makes a folder holding files, each with its own path as its text, registers its hive when asked, and runs the exe there; it fails with no hive.
        static string Upload(bool hive, string[] files, params string[] args)
        {
            // The trailing slash lets relative file paths be appended by plain concatenation.
            string folder = Directory.CreateTempSubdirectory().FullName + "/";
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(folder + file));
                File.WriteAllText(folder + file, file);
            }
            if (hive)
                Start(folder, "sh", Projects + "../../../stubs/register-sharepoint12.sh", "hive");
            Assert.Equal(hive ? 0 : 1, Start(folder, "mono", [Projects + "UploadMossTrainingContents/bin/Debug/net48/UploadMossTrainingContents.exe", .. args]));
            return folder;
        }

        [Fact]
        public void CopiesContentFilesAndSubfolderFilesIntoTheHiveCatalog()
        {
            string folder = Upload(true, ["Content/top.txt", "Content/lab1/sub.txt", "hive/template/features/MossTraining/feature.xml"]);

            Assert.Equal("Content/top.txt", File.ReadAllText(folder + Catalog + "top.txt"));
            // The file from the lab1 subfolder lands directly in the catalog, with no subfolder.
            Assert.Equal("Content/lab1/sub.txt", File.ReadAllText(folder + Catalog + "sub.txt"));
        }

        [Fact]
        public void CopiesTheFolderGivenAsArgumentOverwritingTheCatalog()
        {
            // The catalog file is created beforehand holding its own path, so finding
            // "Mine/top.txt" there shows it was overwritten.
            string folder = Upload(true, ["Mine/top.txt", Catalog + "top.txt"], "Mine");

            Assert.Equal("Mine/top.txt", File.ReadAllText(folder + Catalog + "top.txt"));
        }

        [Fact]
        public void FailsWithNoSharePointRegistered()
        {
            string folder = Upload(false, ["Content/top.txt"]);

            Assert.False(Directory.Exists(folder + "MossTraining"));
        }
    }
}
