/*
 * Copies training content files from a local folder into MossTraining\catalog under the SharePoint
 * 12 feature directory, which is located through the registry. Main picks the source folder and
 * asks GetMossFeaturePath for the features root. It creates the destination folders if they are
 * missing, then copies the files flat into the catalog folder, overwriting any file with the same
 * name. It returns 1 when the registry lookup yields nothing, otherwise 0.
 */
using System;
using System.IO;
using Microsoft;
using Microsoft.Win32;

namespace Microsoft.ShaepointTrainingKit.Tools
{
    class UploadTrainingContents
    {

        public const string MOSSHOMEREGKEY = @"SOFTWARE\Microsoft\Shared Tools\Web Server Extensions\12.0";
        public const string FEATUREPATH = @"template\features\";

        public const string MOSS_TRAINING_FEATURE_FOLDER = "MossTraining";
        public const string MOSS_TRAINING_CONTENT_FOLDER = @"catalog";





        public const string INSTALLATION_FOLDER = @"Content";




        static int Main(string[] args)
        {
            string mossTrainingContentFolder = MOSS_TRAINING_FEATURE_FOLDER + "\\" +
                MOSS_TRAINING_CONTENT_FOLDER;
            string localContentFolder = INSTALLATION_FOLDER;

            // Only exactly one argument overrides the default; with zero or several, "Content" is
            // used. Because Path.Combine returns its second argument when that is rooted, an
            // absolute path also works.
            if (args.Length == 1)
                localContentFolder = args[0];

            string featureFolderLocation = GetMossFeaturePath();
            // An empty string is how GetMossFeaturePath signals any failure.
            if (featureFolderLocation.Length == 0)
            {
                Console.Error.WriteLine("SharePoint 12 is not installed: no Location under HKLM\\" + MOSSHOMEREGKEY);
                return 1;
            }


            #region Create initial destination deployment directory(s).
            string finalMossTrainingFolder =
                Path.Combine(featureFolderLocation, MOSS_TRAINING_FEATURE_FOLDER);

            // CreateDirectory builds missing parent folders and does nothing for folders that
            // already exist, so partially created trees are completed here.
            if (!Directory.Exists(Path.Combine(finalMossTrainingFolder, MOSS_TRAINING_CONTENT_FOLDER)))
            {
                DirectoryInfo trainingDir =
                    Directory.CreateDirectory(finalMossTrainingFolder);

                string contentFolder = Path.Combine(trainingDir.FullName,
                    MOSS_TRAINING_CONTENT_FOLDER);
                Directory.CreateDirectory(contentFolder);

            }
            #endregion
            #region Upload Contents


            string uploadFrom = Environment.CurrentDirectory;
            uploadFrom = Path.Combine(uploadFrom, localContentFolder);

            string uploadTo = Path.Combine(featureFolderLocation, mossTrainingContentFolder);


            // Only one level of subfolders is read, and deeper folders are ignored. Files with the
            // same name in different subfolders overwrite each other in the catalog, so the last
            // one copied wins.
            string[] directories = Directory.GetDirectories(uploadFrom);
            if ((directories != null) && (directories.Length > 0))
            {
                for (int i = 0; i < directories.Length; i++)
                {
                    string[] files = Directory.GetFiles(directories[i]);
                    if ((files != null) && (files.Length > 0))
                    {
                        for (int f = 0; f < files.Length; f++)
                        {
                            string fileToCopy = Path.GetFileName(files[f]);
                            File.Copy(files[f], Path.Combine(uploadTo, fileToCopy), true);
                        }
                    }
                }
            }


            // Top-level files are copied after the subfolders, so they replace any same-named file
            // copied from a subfolder.
            string[] topLevelFiles = Directory.GetFiles(uploadFrom);
            if ((topLevelFiles != null) && (topLevelFiles.Length > 0))
            {
                for (int f = 0; f < topLevelFiles.Length; f++)
                {
                    string fileToCopy = Path.GetFileName(topLevelFiles[f]);
                    File.Copy(topLevelFiles[f], Path.Combine(uploadTo, fileToCopy), true);
                }
            }

            #endregion

            return 0;
        }
        #region Method: GetMossFeaturePath()
        /// <summary>
        /// Appends template\features\ to the Location value; e.g. "C:\x\12\" gives
        /// "C:\x\12\template\features\". A missing key or value throws, and the catch turns that
        /// into an empty string.
        /// </summary>
        private static string GetMossFeaturePath()
        {
            string mossInstallPath = MOSSHOMEREGKEY;
            string valueName = "Location";

            string returnValue = string.Empty;

            try
            {
                RegistryKey key = Registry.LocalMachine.OpenSubKey(mossInstallPath);
                string sharepointRootValue = key.GetValue(valueName) as string;
                key.Close();
                returnValue = Path.Combine(sharepointRootValue, FEATUREPATH);
            }
            catch
            {
                returnValue = string.Empty;
            }
            return returnValue;
        }
        #endregion
    }
}
