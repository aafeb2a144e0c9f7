using System;
using System.Diagnostics;
using System.IO;
using Xunit;

namespace Microsoft.ShaepointTrainingKit.Tools
{
    public class UploadTrainingContentsTests
    {
        static readonly string Projects = Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../.."));

        // Runs the built exe under Mono in a new folder, as the README does; a hive is registered through the stub when given.
        static int Run(string folder, string hive, params string[] args)
        {
            string registry = Path.Combine(folder, "registry");
            if (hive != null)
                Start("sh", folder, registry, Path.Combine(Projects, "../../../stubs/register-sharepoint12.sh"), hive);
            return Start("mono", folder, registry,
                Path.Combine(Projects, "UploadMossTrainingContents/bin/Debug/net48/UploadMossTrainingContents.exe"), args);
        }

        static int Start(string program, string folder, string registry, string file, params string[] args)
        {
            var info = new ProcessStartInfo(program) { WorkingDirectory = folder };
            info.ArgumentList.Add(file);
            foreach (string arg in args)
                info.ArgumentList.Add(arg);
            info.Environment["MONO_REGISTRY_PATH"] = registry;
            info.Environment["MONO_IOMAP"] = "all";
            using var process = Process.Start(info);
            process.WaitForExit();
            return process.ExitCode;
        }

        static string NewFolder(params string[] files)
        {
            string folder = Directory.CreateTempSubdirectory().FullName;
            foreach (string file in files)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Path.Combine(folder, file)));
                File.WriteAllText(Path.Combine(folder, file), file);
            }
            return folder;
        }

        [Fact]
        public void CopiesContentFilesAndSubfolderFilesFlatIntoTheHiveCatalog()
        {
            string folder = NewFolder("Content/top.txt", "Content/lab1/sub.txt");

            Assert.Equal(0, Run(folder, Path.Combine(folder, "hive")));

            string catalog = Path.Combine(folder, "hive/template/features/MossTraining/catalog");
            Assert.Equal("Content/top.txt", File.ReadAllText(Path.Combine(catalog, "top.txt")));
            Assert.Equal("Content/lab1/sub.txt", File.ReadAllText(Path.Combine(catalog, "sub.txt")));
        }

        [Fact]
        public void CopiesTheFolderGivenAsArgumentOverwritingTheCatalog()
        {
            string folder = NewFolder("Mine/top.txt", "hive/template/features/MossTraining/catalog/top.txt");

            Assert.Equal(0, Run(folder, Path.Combine(folder, "hive"), "Mine"));

            Assert.Equal("Mine/top.txt", File.ReadAllText(Path.Combine(folder, "hive/template/features/MossTraining/catalog/top.txt")));
        }

        [Fact]
        public void FallsBackToTheCurrentFolderWithNoSharePointRegistered()
        {
            string folder = NewFolder("Content/top.txt");

            Assert.Equal(0, Run(folder, null));

            Assert.True(File.Exists(Path.Combine(folder, "MossTraining/catalog/top.txt")));
        }
    }
}
