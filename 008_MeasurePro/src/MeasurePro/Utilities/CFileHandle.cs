/*
 * Static file helpers with no shared state: reading comma- or tab-separated numbers into arrays or
 * lists, writing rows back to a file chosen in a save dialog, encrypting and decrypting whole
 * files with Rijndael, pulling calibration figures out of a Stat.csv report, wrapping WPF and
 * WinForms file and folder dialogs, dumping point and vector collections to text, copying the tail
 * of log files into a support folder, and checking write permission on a directory. Each method
 * opens and closes its own streams. The dialog wrappers return an empty string on cancel
 * (OpenFolderDialog returns null), and ReadCsvFile(ref List) falls back to
 * OpenFileDialogCSVGetFullFileLocation when it has no usable path. Many methods log failures
 * through LogError.logger or show them with MeasureProUtilities.DisplayMessageBox instead of
 * throwing, while DecryptFile rethrows after cleaning up.
 */
namespace MeasurePro.Utilities
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Reflection;
    using System.Security.AccessControl;
    using System.Security.Cryptography;
    using System.Security.Principal;
    using System.Text;
    using System.Windows;
    using System.Windows.Forms;
    using API.Globals;
    using LadarInterfaceCSharpWrapper;
    using MeasurePro.ResourceConverters;
    using MeasurePro.Utilities.ErrorHandle;
    using MeasurePro.Wrappers;
    using Microsoft.Win32;
    using OpenFileDialog = Microsoft.Win32.OpenFileDialog;
    using Point = HPS.Point;
    using SaveFileDialog = Microsoft.Win32.SaveFileDialog;
    using Vector = HPS.Vector;
    using Vector3D = API.Globals.Vector3D;

    /// <summary>
    /// Has no fields, so every method depends only on its arguments, the file system and the user's
    /// answers in dialogs.
    /// </summary>
    public static class CFileHandle
    {
        #region Public Methods

        /// <summary>
        /// Returns an open reader that the caller owns and must close, or null when the folder or
        /// file is missing.
        /// </summary>
        public static StreamReader ReadFile(string filePath)
        {
            try
            {
                // The constructor throws for a missing file or folder, and the two catches below
                // turn that into null; other failures, such as denied access, are not caught and
                // reach the caller.
                StreamReader strmRdr = new StreamReader(filePath);

                if (File.Exists(filePath))
                {
                    return strmRdr;
                }
                else
                {
                    return null;
                }
            }
            catch (System.IO.DirectoryNotFoundException)
            {
                return null;
            }
            catch (System.IO.FileNotFoundException)
            {
                return null;
            }
        }

        /// <summary>
        /// line_to_edit is 1-based and replaces a whole line, after which the file is rewritten in
        /// full; a missing file is left alone without any error.
        /// </summary>
        public static void LineChanger(string newText, string fileName, int line_to_edit)
        {
            if (File.Exists(fileName))
            {
                string[] arrLine = File.ReadAllLines(fileName);
                // For line_to_edit = 3, arrLine[2] is overwritten; 0 or a value past the last line
                // throws IndexOutOfRangeException to the caller.
                arrLine[line_to_edit - 1] = newText;
                File.WriteAllLines(fileName, arrLine);
            }
        }

        /// <summary>
        /// Fills a fixed-size matrix; a size passed as 0 is measured from the file, with rows taken
        /// from the line count and columns from the first line.
        /// </summary>
        public static double[,] ReadCsvFile(string fileName, int noOfRows = 0, int noOfColumns = 0)
        {
            if (noOfRows == 0)
            {
                // GetNumberOfLinesInAFile counts the pieces left by splitting on '\n', so a file
                // "1,2\n3,4\n" gives 3, and subtracting 1 yields the 2 data rows.
                noOfRows = GetNumberOfLinesInAFile(fileName) - 1;
            }

            if (noOfColumns == 0)
            {
                noOfColumns = GetNumberOfcolumnsInACsvFile(fileName);
            }

            // Nothing is resized later: a line with more tokens than noOfColumns, or more
            // non-blank lines than noOfRows, throws IndexOutOfRangeException, and short lines
            // leave their trailing cells at 0.
            double[,] inputData = new double[noOfRows, noOfColumns];
            var fileReader = new StreamReader(fileName);
            char[] delimiters = new char[] { ',' };

            if (fileReader != null)
            {
                string lineReadFromFile;
                int row = 0;
                while ((lineReadFromFile = fileReader.ReadLine()) != null)
                {
                    // Blank or whitespace-only lines are skipped without advancing row, so they
                    // take up no row of the matrix.
                    lineReadFromFile = lineReadFromFile.Trim();
                    if (!lineReadFromFile.Equals(string.Empty))
                    {
                        string[] tokens = lineReadFromFile.Split(delimiters);
                        for (int tokenId = 0; tokenId < tokens.Count(); tokenId++)
                        {
                            inputData[row, tokenId] = Convert.ToDouble(tokens[tokenId]);
                        }

                        row++;
                    }
                }
            }

            fileReader.Close();
            return inputData;
        }

        /// <summary>
        /// Clears data first, so a cancelled dialog or an empty file leaves the list empty; on
        /// success it returns only the file name without its folder, and otherwise an empty string.
        /// </summary>
        public static string ReadCsvFile(ref List<double[]> data, string text_on_popup = null, string fileName = null, char[] delimiters = null)
        {
            data.Clear();
            // A null or nonexistent path is not an error here: the user is asked to pick a file
            // instead.
            if (fileName == null || !File.Exists(fileName))
            {
                if (text_on_popup == null)
                {
                    text_on_popup = "Choose a file to load";
                }

                fileName = OpenFileDialogCSVGetFullFileLocation(text_on_popup);
                if (string.IsNullOrEmpty(fileName))
                {
                    return string.Empty;
                }
            }

            if (GetNumberOfLinesInAFile(fileName) == 0)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "File: " + fileName + " Is Empty.", MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(ReadCsvFile), true);
                fileName = string.Empty;
                return fileName;
            }

            var fileReader = new StreamReader(fileName);
            // By default both tab and comma split values, so rows may use either.
            if (delimiters == null)
            {
                delimiters = new char[] { '\t', ',' };
            }

            if (fileReader != null)
            {
                string lineReadFromFile;
                while ((lineReadFromFile = fileReader.ReadLine()) != null)
                {
                    if (!lineReadFromFile.Equals(string.Empty))
                    {
                        // When commas are not delimiters, or the line holds a tab, commas are
                        // taken as decimal marks: "1,5\t2,25" becomes "1.5\t2.25" and then splits
                        // into 1.5 and 2.25.
                        if (!delimiters.Contains(',') || lineReadFromFile.IndexOf('\t') >= 0)
                        {
                            lineReadFromFile = lineReadFromFile.Replace(',', '.');
                        }
                        string[] tokens = lineReadFromFile.Split(delimiters);
                        // Each row gets an array sized to its own token count, so rows in the list
                        // may differ in length.
                        double[] lineData = new double[tokens.Count()];
                        for (int tokenId = 0; tokenId < tokens.Count(); tokenId++)
                        {
                            // Parsing uses the current culture; an empty token, for example from
                            // "1,,2", throws FormatException.
                            lineData[tokenId] = Convert.ToDouble(tokens[tokenId]);
                        }

                        data.Add(lineData);
                    }
                }
            }

            fileReader.Close();
            return Path.GetFileName(fileName);
        }

        /// <summary>
        /// Reads the whole file and counts the pieces after splitting on '\n': "a\nb" gives 2,
        /// "a\nb\n" gives 3, and an empty file gives 1. A missing file throws.
        /// </summary>
        public static int GetNumberOfLinesInAFile(string fileName)
        {
            int lines;
            using (var fileReader = new StreamReader(fileName))
            {
                lines = fileReader.ReadToEnd().Split('\n').Count();
            }

            return lines;
        }

        /// <summary>
        /// Looks only at the first line and counts its comma-separated tokens, so "1,2,3" gives 3;
        /// a blank first line or an empty file gives 0.
        /// </summary>
        public static int GetNumberOfcolumnsInACsvFile(string fileName)
        {
            var fileReader = new StreamReader(fileName);
            char[] delimiters = new char[] { ',' };
            int columns = 0;

            if (fileReader != null)
            {
                string lineReadFromFile;
                if ((lineReadFromFile = fileReader.ReadLine()) != null)
                {
                    lineReadFromFile = lineReadFromFile.Trim();
                    if (!lineReadFromFile.Equals(string.Empty))
                    {
                        string[] tokens = lineReadFromFile.Split(delimiters);
                        columns = tokens.Count();
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Writes the first count rows to a CSV file the user picks, overwriting it, with only
        /// columns 0 to 2 of each row joined by commas.
        /// </summary>
        public static void WriteToFile(double[,] data, int count)
        {
            try
            {
                // A count below 1 writes nothing and only shows a message.
                if (count >= 1)
                {
                    string fileName = string.Empty;
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "csv files (*.csv)|*.csv";
                    saveFileDialog.RestoreDirectory = true;
                    // ShowDialog returns bool?, so comparing with true treats both false and null
                    // as a cancel.
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        fileName = saveFileDialog.FileName;
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpPleaseSelectAFile, MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(WriteToFile), true);
                        return;
                    }

                    if (fileName == string.Empty)
                    {
                        return;
                    }

                    using (var sw = new StreamWriter(fileName, false))
                    {
                        for (int row = 0; row < count; row++)
                        {
                            // Values are formatted with the current culture; if data has fewer
                            // than 3 columns or fewer than count rows, the exception is caught
                            // below and reported.
                            string newLine = data[row, 0].ToString() + ',' + data[row, 1].ToString() + ',' + data[row, 2].ToString();
                            sw.WriteLine(newLine);
                        }
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "No Sufficient Data to Write", MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(WriteToFile), true);
                }
            }
            catch (Exception e)
            {
                string outMessage = "Exited with Exception:- " + e.Message;
                LogError.logger.Error(outMessage);
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, outMessage, MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(WriteToFile), true);
            }
        }

        /// <summary>
        /// Writes every row to a file the user picks, overwriting it, with values separated by
        /// tabs; ReadCsvFile(ref List) reads this back with its default delimiters.
        /// </summary>
        public static void WriteToFile(List<double[]> data)
        {
            try
            {
                if (data.Count >= 1)
                {
                    string fileName = string.Empty;
                    SaveFileDialog saveFileDialog = new SaveFileDialog();
                    saveFileDialog.Filter = "csv files (*.csv)|*.csv";
                    saveFileDialog.RestoreDirectory = true;
                    if (saveFileDialog.ShowDialog() == true)
                    {
                        fileName = saveFileDialog.FileName;
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpPleaseSelectAFile, MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(WriteToFile), true);
                        return;
                    }

                    if (fileName == string.Empty)
                    {
                        return;
                    }

                    using (var sw = new StreamWriter(fileName, false))
                    {
                        foreach (var dt in data)
                        {
                            string newLine = string.Empty;
                            int id = 1;
                            foreach (var x in dt)
                            {
                                // id starts at 1, so only the last value in a row has no tab after
                                // it: [1, 2, 3] is written as "1\t2\t3".
                                if (dt.Count() == id)
                                {
                                    newLine += x.ToString();
                                }
                                else
                                {
                                    newLine += x.ToString() + '\t';
                                }

                                id++;
                            }

                            sw.WriteLine(newLine);
                        }
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "No Sufficient Data to Write", MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(WriteToFile), true);
                }
            }
            catch (Exception e)
            {
                string outMessage = "Exited with Exception:- " + e.Message;
                LogError.logger.Error(outMessage);
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, outMessage, MeasurePro.Properties.Resources.PopUpMeasureProFileHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(WriteToFile), true);
            }
        }

        /// <summary>
        /// Encrypts inputFile into outputFile one byte at a time. On success the plain input file
        /// is deleted; on any failure the partial output is deleted, the input is kept, and the
        /// exception is swallowed.
        /// </summary>
        public static void EncryptFile(string inputFile, string outputFile, string inputKey = null)
        {
            FileStream fsInput = null;
            FileStream fsEncrypted = null;
            CryptoStream cryptostream = null;

            try
            {
                // An earlier output is removed up front, so a run that fails also leaves no stale
                // encrypted file behind.
                if (File.Exists(outputFile))
                {
                    File.Delete(outputFile);
                }

                // A built-in key string is used when no key is given, and DecryptFile falls back
                // to the same string, so files written with the default can be read back without
                // passing a key.
                string inputKey2 = "YOUR_KEY";
                if (inputKey != null)
                {
                    inputKey2 = inputKey;
                }

                // UnicodeEncoding is UTF-16, two bytes per character, and the same byte array is
                // passed as both key and IV below. With Rijndael's default 128-bit block the IV
                // must be 16 bytes, so only an 8-character key is accepted, and any other length
                // throws inside the try.
                byte[] encryptKey = new UnicodeEncoding().GetBytes(inputKey2);
                fsEncrypted = new FileStream(outputFile, FileMode.Create);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                cryptostream = new CryptoStream(
                    fsEncrypted,
                    RMCrypto.CreateEncryptor(encryptKey, encryptKey),
                    CryptoStreamMode.Write);

                fsInput = new FileStream(inputFile, FileMode.Open);
                int dataByte;
                while ((dataByte = fsInput.ReadByte()) != -1)
                {
                    cryptostream.WriteByte((byte)dataByte);
                }

                // The crypto stream must be closed before fsEncrypted: closing it writes the final
                // padded block into the file stream, so closing the file first would lose that
                // block.
                if (fsInput != null)
                {
                    fsInput.Close();
                }

                if (cryptostream != null)
                {
                    cryptostream.Close();
                }

                if (fsEncrypted != null)
                {
                    fsEncrypted.Close();
                }

                // The input is deleted only after every stream is closed and the encrypted file is
                // complete.
                if (File.Exists(inputFile))
                {
                    File.Delete(inputFile);
                }
            }
            catch (Exception)
            {
                // Streams are closed here so that the output file is no longer held open and can
                // be deleted below.
                if (fsInput != null)
                {
                    fsInput.Close();
                }

                if (cryptostream != null)
                {
                    cryptostream.Close();
                }

                if (fsEncrypted != null)
                {
                    fsEncrypted.Close();
                }

                // If error occurred during encryption, delete the output file and keep the input file.
                if (File.Exists(outputFile))
                {
                    File.Delete(outputFile);
                }
            }
        }

        /// <summary>
        /// Decrypts inputFile into outputFile, the reverse of EncryptFile, and needs the same key.
        /// The encrypted input is never deleted; on failure a partial output is removed and the
        /// exception is rethrown.
        /// </summary>
        public static void DecryptFile(string inputFile, string outputFile, string inputKey = null)
        {
            FileStream fsInput = null;
            FileStream fsDecrypted = null;
            CryptoStream cryptostream = null;

            try
            {
                // This must match the key used by EncryptFile, including its default, or
                // decryption fails.
                string inputKey2 = "YOUR_KEY";
                if (inputKey != null)
                {
                    inputKey2 = inputKey;
                }

                byte[] encryptKey = new UnicodeEncoding().GetBytes(inputKey2);
                // The input is opened before the output is created, so a missing input throws
                // while fsDecrypted is still null, and any existing outputFile is left untouched.
                fsInput = new FileStream(inputFile, FileMode.Open);
                RijndaelManaged RMCrypto = new RijndaelManaged();
                cryptostream = new CryptoStream(
                    fsInput,
                    RMCrypto.CreateDecryptor(encryptKey, encryptKey),
                    CryptoStreamMode.Read);

                fsDecrypted = new FileStream(outputFile, FileMode.Create);
                int data;
                // Padding is checked when the end of the stream is reached, so a wrong key or
                // damaged data usually throws a CryptographicException here, after some bytes have
                // already been written.
                while ((data = cryptostream.ReadByte()) != -1)
                {
                    fsDecrypted.WriteByte((byte)data);
                }

                if (fsDecrypted != null)
                {
                    fsDecrypted.Close();
                }

                if (cryptostream != null)
                {
                    cryptostream.Close();
                }

                if (fsInput != null)
                {
                    fsInput.Close();
                }
            }
            catch (Exception)
            {
                if (fsDecrypted != null)
                {
                    fsDecrypted.Close();
                }

                if (cryptostream != null)
                {
                    cryptostream.Close();
                }

                if (fsInput != null)
                {
                    fsInput.Close();
                }

                // The output is deleted only if this call created it, which is why fsDecrypted
                // must be non-null.
                if (fsDecrypted != null && File.Exists(outputFile))
                {
                    File.Delete(outputFile);
                }

                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }

        /// <summary>
        /// "None" works as a sentinel for the folder path and is returned as is. Otherwise Stat.csv
        /// in that folder is scanned and a short text report is built, which stays empty when the
        /// header line is not found.
        /// </summary>
        public static string GetDataFromStatFileAfterCalibration(string calibratedFolderPath = "None")
        {
            string reportData = string.Empty;
            if (calibratedFolderPath == "None")
            {
                return "None";
            }

            // A missing folder or file makes the StreamReader constructor throw, and this method
            // does not catch it.
            var reader = new StreamReader(calibratedFolderPath + "//Stat.csv");
            string line = string.Empty;
            string temp = string.Empty;
            char[] delimiters = new char[] { ',', '\t', '\n' };
            while ((line = reader.ReadLine()) != null)
            {
                line.Trim(delimiters);
                // Once the header is found, the inner loop reads to the end of the file, so only
                // figures that come after the header are collected.
                if (line.Contains("Statistics after Calibration:"))
                {
                    reportData = "Statistics after Calibration \n";
                    while ((temp = reader.ReadLine()) != null)
                    {
                        if (temp.Contains("Average error:"))
                        {
                            // Each label is followed by its value on the next line: the label line
                            // "Average error:" and the value line "0.12," produce "Average
                            // error:0.12\n".
                            reportData += temp + reader.ReadLine().Trim(delimiters) + "\n";
                        }
                        else if (temp.Contains("Std error:"))
                        {
                            reportData += temp + reader.ReadLine().Trim(delimiters) + "\n";
                        }
                        else if (temp.Contains("Maximum error:"))
                        {
                            reportData += temp + reader.ReadLine().Trim(delimiters) + "\n";
                        }
                        else if (temp.Contains("Number of point-pairs used:"))
                        {
                            reportData += temp + reader.ReadLine().Trim(delimiters) + "\n";
                        }
                    }
                }
            }

            if (reader != null)
            {
                reader.Close();
            }

            return reportData;
        }

        /// <summary>
        /// Returns the full path of the file the user picks, or an empty string on cancel or on any
        /// exception, which is logged rather than thrown.
        /// </summary>
        public static string OpenFileDialogCSVGetFullFileLocation(string fileDialogHeader)
        {
            string retVal = string.Empty;
            try
            {
                Stream myStream;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = "csv files (*.csv)|*.csv|All files (*.*)|*.*";
                // FilterIndex is 1-based, so 2 preselects "All files (*.*)" rather than the CSV
                // filter.
                openFileDialog.FilterIndex = 2;
                openFileDialog.RestoreDirectory = true;
                openFileDialog.Title = fileDialogHeader;
                if (openFileDialog.ShowDialog() == true)
                {
                    // OpenFile opens the chosen file for reading, which confirms it can be opened;
                    // the stream is closed at once and only the path is kept.
                    if ((myStream = openFileDialog.OpenFile()) != null)
                    {
                        retVal = string.Copy(openFileDialog.FileName);
                        myStream.Close();
                    }
                    else
                    {
                        retVal = string.Empty;
                    }
                }
                else
                {
                    retVal = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            LogError.logger.Info("Location: " + retVal);
            return retVal;
        }

        /// <summary>
        /// Shows a save dialog and returns the chosen path, or an empty string on cancel, on abort
        /// or on error. With checkDirectoryExists set, the path without its extension is treated as
        /// a folder name that must not exist yet.
        /// </summary>
        public static string GetFileSaveLocation(string default_file_name = "MeasureProFile", string file_extension_filter_ = "csv files (*.csv)|*.csv|All files (*.*)|*.*", bool checkDirectoryExists = false)
        {
            try
            {
                int retries = 0;
                SaveFileDialog saveFileDialog;
                while (true)
                {
                    saveFileDialog = new SaveFileDialog
                    {
                        Filter = file_extension_filter_,
                        RestoreDirectory = true,
                        FileName = default_file_name,
                    };

                    bool? dialogResult = saveFileDialog.ShowDialog();

                    // A cancel returns at once, with no retry and no deletion.
                    if (dialogResult == false)
                    {
                        LogError.logger.Info("User Clicked Cancle. No file selected");
                        return string.Empty;
                    }

                    if (checkDirectoryExists)
                    {
                        string processedPath = string.Empty;
                        // A name without an extension leaves processedPath empty, so the folder
                        // check is skipped and the choice is accepted.
                        if (Path.HasExtension(saveFileDialog.FileName))
                        {
                            processedPath = Path.ChangeExtension(saveFileDialog.FileName, null);
                        }

                        if (!string.IsNullOrEmpty(processedPath) && Directory.Exists(processedPath))
                        {
                            MessageBoxResult ret = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, processedPath + " " + MeasurePro.Properties.Resources.PopUpAlreadyExistsPleaseTryAgain, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Hand, false, nameof(GetFileSaveLocation), true);
                            // retries starts at 0 and goes up after each Yes, so a third clash in
                            // a row ends with an empty string; a No ends it at once.
                            if (ret != MessageBoxResult.Yes || retries >= 2)
                            {
                                LogError.logger.Info("Directory not selected. Aborting");
                                return string.Empty;
                            }

                            // Each retry builds a new dialog at the top of the loop, seeded again
                            // with default_file_name.
                            retries++;
                            LogError.logger.Info("Retries: " + retries.ToString());
                        }
                        else
                        {
                            break;
                        }
                    }
                    else
                    {
                        break;
                    }
                }

                try
                {
                    // OverwritePrompt is a dialog setting that defaults to true and is not changed
                    // here, so this block runs after every accepted choice.
                    if (saveFileDialog.OverwritePrompt)
                    {
                        LogError.logger.Info("User chose to Overwrite existing file or directory. : " + saveFileDialog.FileName);
                        if (Path.HasExtension(saveFileDialog.FileName))
                        {
                            // A path with an extension is deleted as a file; File.Delete raises no
                            // error when the file does not exist.
                            File.Delete(saveFileDialog.FileName);
                        }
                        else if (Directory.Exists(saveFileDialog.FileName))
                        {
                            // Directory.Delete without recursion removes only an empty folder;
                            // otherwise it throws, the error is logged below, and the path is
                            // still returned.
                            Directory.Delete(saveFileDialog.FileName);
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }

                LogError.logger.Info("Selected Location: " + saveFileDialog.FileName);
                return saveFileDialog.FileName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// A general version of OpenFileDialogCSVGetFullFileLocation that takes the filter and the
        /// starting folder from the caller, with the same empty-string result on cancel or error.
        /// </summary>
        public static string OpenFileDialogGetFullFileLocation(string fileDialogHeader, string file_extension_filter_ = "csv files (*.csv)|*.csv|All files (*.*)|*.*", bool restore_directory = true, string initialDirectory = "")
        {
            string retVal = string.Empty;
            try
            {
                Stream myStream;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = file_extension_filter_;
                openFileDialog.FilterIndex = 0;
                openFileDialog.RestoreDirectory = restore_directory;
                openFileDialog.Title = fileDialogHeader;
                // initialDirectory is used only when the dialog is not told to restore its last
                // folder and the given folder exists; otherwise it is ignored.
                if (!restore_directory && Directory.Exists(initialDirectory))
                {
                    openFileDialog.InitialDirectory = initialDirectory;
                }

                if (openFileDialog.ShowDialog() == true)
                {
                    if ((myStream = openFileDialog.OpenFile()) != null)
                    {
                        retVal = string.Copy(openFileDialog.FileName);
                        myStream.Close();
                    }
                    else
                    {
                        retVal = string.Empty;
                    }
                }
                else
                {
                    retVal = string.Empty;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            LogError.logger.Info("Selected Location: " + retVal);
            return retVal;
        }

        /// <summary>
        /// Returns every path the user selects, or an empty list on cancel or error.
        /// </summary>
        public static List<string> OpenFileDialogGetMultipleSelectedFiles(string fileDialogHeader, string file_extension_filter_ = "csv files (*.csv)|*.csv|All files (*.*)|*.*", bool restore_directory = true)
        {
            List<string> multipleSelectedFiles = new List<string>();
            try
            {
                Stream myStream;
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Multiselect = true;
                openFileDialog.Filter = file_extension_filter_;
                openFileDialog.FilterIndex = 0;
                openFileDialog.RestoreDirectory = restore_directory;
                openFileDialog.Title = fileDialogHeader;
                if (openFileDialog.ShowDialog() == true)
                {
                    // OpenFile opens only the first selected file, so this confirms that one file
                    // can be opened, not all of them.
                    if ((myStream = openFileDialog.OpenFile()) != null)
                    {
                        multipleSelectedFiles = openFileDialog.FileNames.ToList();
                        myStream.Close();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // The paths are logged as one line joined by commas.
            LogError.logger.Info("Selected Locations: " + StringExtensions.ToString2(multipleSelectedFiles, ","));
            return multipleSelectedFiles;
        }

        /// <summary>
        /// Uses the WinForms folder browser and returns null rather than an empty string on cancel
        /// or error, so callers need to check for null.
        /// </summary>
        public static string OpenFolderDialog(string description)
        {
            try
            {
                FolderBrowserDialog fileBrowser = new FolderBrowserDialog();
                fileBrowser.Description = description;
                if (fileBrowser.ShowDialog() == DialogResult.OK)
                {
                    return fileBrowser.SelectedPath;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return null;
        }

        public static string GetSaveDirectory(string fileDialogHeader)
        {
            string directory_path = string.Empty;
            try
            {
                FolderBrowserDialog brwsr = new FolderBrowserDialog();
                brwsr.Description = fileDialogHeader;
                brwsr.ShowNewFolderButton = true;
                // The lambda writes directory_path, so the returned value is whatever it holds
                // when InvokeUIAction returns; an exception is logged and leaves the path empty.
                MeasureProUtilities.InvokeUIAction(
                    () =>
                        {
                            // Any result other than Cancel takes SelectedPath.
                            if (brwsr.ShowDialog() != DialogResult.Cancel)
                            {
                                directory_path = brwsr.SelectedPath;
                            }
                        },
                    true,
                    System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            LogError.logger.Info("Selected Location: " + directory_path);
            return directory_path;
        }

        /// <summary>
        /// Determines whether the given path has a valid path format.
        /// </summary>
        /// <param name="path">The path to test.</param>
        /// <returns>True if the path has a valid format; otherwise, false.</returns>
        public static bool IsValidPathFormat(string path)
        {
            try
            {
                string errorString = string.Empty;

                // See if the name is valid - http://stackoverflow.com/a/3968557/1965313
                if (string.IsNullOrWhiteSpace(path))
                {
                    return false;
                }

                // An exception is thrown when it isn't a valid filename
                var isValidFilename = false;
                try
                {
                    // Only the exceptions matter here and the result is thrown away. A relative
                    // path is resolved against the current directory, and the path does not need
                    // to exist to count as valid.
                    Path.GetFullPath(path);
                    isValidFilename = true;
                }
                catch (ArgumentException)
                {
                    /* Not a valid path format */
                }
                catch (System.Security.SecurityException)
                {
                    /* Path failed the CAS check */
                }
                catch (NotSupportedException)
                {
                    /* Unknown path format */
                }
                catch (PathTooLongException)
                {
                    /* Path is longer than the System.IO functions support */
                }

                return isValidFilename;
            }
            catch (Exception)
            {
                // Any other unexpected exception also means false, so this method never throws.
                return false;
            }
        }

        /// <summary>
        /// Dumps a value to a text file in the process's current directory, one item per line,
        /// picking the format from the runtime type. Errors are logged and never thrown.
        /// </summary>
        public static void WriteToFile(object data, string name = "", bool append = false)
        {
            try
            {
                // Without a name every dump goes to "PointsDump.txt", or to a timestamped variant
                // once that file exists.
                string fileName = "PointsDump.txt";
                if (!string.IsNullOrEmpty(name))
                {
                    fileName = name + ".txt";
                }

                // An existing file is never overwritten. A timestamp replaces the text after the
                // last underscore, or is added when there is none, so "Scan" becomes
                // "Scan_<timestamp>.txt" and "my_points" becomes "my_<timestamp>.txt".
                if (File.Exists(fileName))
                {
                    fileName = Path.GetFileNameWithoutExtension(fileName);
                    int index = fileName.LastIndexOf('_');
                    if (index != -1)
                    {
                        fileName = fileName.Substring(0, index) + "_" + string.Format("{0:yyyy-MM-dd-HH-mm-sss}", DateTime.Now);
                    }
                    else
                    {
                        fileName += "_" + string.Format("{0:yyyy-MM-dd-HH-mm-sss}", DateTime.Now);
                    }

                    fileName = fileName + ".txt";
                }

                using (StreamWriter streamWriter = new StreamWriter(fileName, append))
                {
                    // Types are tested in order and the first match wins; HPS points and vectors
                    // are written as "x,y,z", while the other point types use their own ToString.
                    if (data is List<Point3>)
                    {
                        List<Point3> vPoints = (List<Point3>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else if (data is Point3[])
                    {
                        Point3[] vPoints = (Point3[])data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else if (data is List<API.Globals.Point3D>)
                    {
                        List<API.Globals.Point3D> vPoints = (List<API.Globals.Point3D>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else if (data is API.Globals.Point3D[])
                    {
                        API.Globals.Point3D[] vPoints = (API.Globals.Point3D[])data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else if (data is List<API.Globals.Vector3D>)
                    {
                        List<API.Globals.Vector3D> vPoints = (List<API.Globals.Vector3D>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else if (data is API.Globals.Vector3D[])
                    {
                        API.Globals.Vector3D[] vPoints = (API.Globals.Vector3D[])data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else if (data is Point[])
                    {
                        Point[] vPoints = (Point[])data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(string.Format("{0},{1},{2}", p.x, p.y, p.z));
                        }
                    }
                    else if (data is List<Point>)
                    {
                        List<Point> vPoints = (List<Point>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(string.Format("{0},{1},{2}", p.x, p.y, p.z));
                        }
                    }
                    else if (data is Vector[])
                    {
                        Vector[] vPoints = (Vector[])data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(string.Format("{0},{1},{2}", p.x, p.y, p.z));
                        }
                    }
                    else if (data is List<Vector>)
                    {
                        List<Vector> vPoints = (List<Vector>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(string.Format("{0},{1},{2}", p.x, p.y, p.z));
                        }
                    }
                    else if (data is int[])
                    {
                        int[] vPoints = (int[])data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(string.Format("{0}", p));
                        }
                    }
                    else if (data is List<int>)
                    {
                        List<int> vPoints = (List<int>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(string.Format("{0}", p));
                        }
                    }
                    else if (data is ARMPOINTS)
                    {
                        ARMPOINTS vPoints = (ARMPOINTS)data;
                        for (int i = 0; i < vPoints.PointNums; i++)
                        {
                            POINT3F p = vPoints.Lines[i];
                            streamWriter.WriteLine(string.Format("{0},{1},{2}", p.x, p.y, p.z));
                        }
                    }
                    else if (data is CAD)
                    {
                        CAD cad = (CAD)data;
                        for (int pointId = 0; pointId < cad.CADTessalationPoints.Count; pointId++)
                        {
                            // Normals are read with the same index as the points, so
                            // CADTessalationPointsNormals needs at least as many entries as
                            // CADTessalationPoints, or the loop throws and the error is logged.
                            streamWriter.WriteLine(cad.CADTessalationPoints[pointId].ToString() + ',' + cad.CADTessalationPointsNormals[pointId].ToString());
                        }
                    }
                    else if (data is ScanPathPoint[])
                    {
                        var vPoints = (ScanPathPoint[])data;
                        foreach (ScanPathPoint vPoint in vPoints)
                        {
                            var p = vPoint;
                            // Each line is written as action, is_scan, focus distance, x, y and z,
                            // and the four lengths are converted to the user's selected length
                            // unit before writing.
                            string line = string.Format("{0},{1},{2},{3},{4},{5}", p.action, p.is_scan, p.position.focus_distance.ConvertToSelectedLengthUnitAndToString(), p.position.point.x.ConvertToSelectedLengthUnitAndToString(), p.position.point.y.ConvertToSelectedLengthUnitAndToString(), p.position.point.z.ConvertToSelectedLengthUnitAndToString());
                            streamWriter.WriteLine(line);
                        }
                    }
                    else if (data is int)
                    {
                        streamWriter.WriteLine((int)data);
                    }
                    else if (data is List<PointInPointCloud>)
                    {
                        List<PointInPointCloud> vPoints = (List<PointInPointCloud>)data;
                        foreach (var p in vPoints)
                        {
                            streamWriter.WriteLine(p.ToString());
                        }
                    }
                    else
                    {
                        // Any type not listed falls back to a single ToString line.
                        streamWriter.WriteLine(data.ToString());
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Writes the last numberOfLines lines of each existing source file into a timestamped
        /// folder under the support-files temp directory and returns that folder's path. The path
        /// is returned even when nothing was written and the folder was never created.
        /// </summary>
        public static string ExtractLastLinesFromAFileAndCreateANewFile(List<string> srcFilePaths, int numberOfLines = 2000)
        {
            string extractFolder = Path.Combine(Constants.MPSupportFilesTempDirectory, "MPSupportFile" + string.Format("{0:yyyy-MM-dd-HH-mmss}", DateTime.Now));

            try
            {
                List<string> lastLines = new List<string>();
                foreach (var srcFile in srcFilePaths)
                {
                    LogError.logger.Info("srcFile: " + srcFile);
                    string filePath = srcFile;
                    string destFile = string.Empty;

                    // Missing sources are logged and skipped; the folder is created only once the
                    // first existing source is found.
                    if (!File.Exists(filePath))
                    {
                        LogError.logger.Error(filePath + ". Not Found.");
                        continue;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(destFile))
                        {
                            // Create New Directory For the mp support files
                            if (!Directory.Exists(extractFolder))
                            {
                                Directory.CreateDirectory(extractFolder);
                            }

                            // Each output file is named after its source with the time added and a
                            // .log extension, so sources that share a base name in the same second
                            // would write to the same file.
                            destFile = Path.Combine(extractFolder, Path.GetFileNameWithoutExtension(filePath) + string.Format("{0:yyyy-MM-dd-HH-mmss}", DateTime.Now) + ".log");
                        }

                        try
                        {
                            if (numberOfLines > 0)
                            {
                                LogError.logger.Info("Trying to Extract: " + filePath);
                                // The lines are read from a copy placed next to the source, and
                                // the copy is then deleted.
                                var fileName1 = filePath + "_copy";
                                File.Copy(filePath, fileName1, true);

                                filePath = fileName1;
                                lastLines = File.ReadAllLines(filePath).Reverse().Take(numberOfLines).Reverse().ToList();

                                if (File.Exists(fileName1))
                                {
                                    File.Delete(fileName1);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception While Getting Last Line Message: " + ex.Message);
                            LogError.logger.Error("Exception While Getting Last Line Stack Trace: " + ex.StackTrace);
                            // A source that cannot be copied or read is skipped, and the remaining
                            // files are still processed.
                            continue;
                        }

                        // A numberOfLines of 0 or less copies the whole file instead of its tail.
                        if (numberOfLines > 0)
                        {
                            File.WriteAllLines(destFile, lastLines);
                        }
                        else
                        {
                            File.Copy(filePath, destFile, true);
                        }

                        LogError.logger.Info(destFile + "," + filePath);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return extractFolder;
        }

        /// <summary>
        /// Works out write access from the folder's ACL for the current Windows user and the user's
        /// groups. A missing folder or an unreadable ACL throws inside and returns false.
        /// </summary>
        public static bool CheckDirectoryAccessibleOrNot(string directoryPath)
        {
            try
            {
                bool haveWriteControl = false, isWriteAccessDenied = false;
                DirectorySecurity securityInfo = Directory.GetAccessControl(directoryPath);

                if (securityInfo == null)
                {
                    return false;
                }

                // Both explicit and inherited rules are read, with identities given as SIDs so
                // they can be compared with the user's and groups' SIDs.
                AuthorizationRuleCollection rules = securityInfo.GetAccessRules(true, true, typeof(SecurityIdentifier));

                if (rules == null)
                {
                    return false;
                }

                WindowsIdentity currentUser = WindowsIdentity.GetCurrent();
                foreach (FileSystemAccessRule rule in rules)
                {
                    // Rules for identities other than the current user and the user's groups are
                    // skipped.
                    if (!rule.IdentityReference.Equals(currentUser.User) && (currentUser.Groups == null || !currentUser.Groups.Contains(rule.IdentityReference)))
                    {
                        continue;
                    }

                    // FileSystemRights.Write combines several write bits, and the masked test
                    // needs all of them, so a rule granting only WriteData neither allows nor
                    // denies here.
                    if ((FileSystemRights.Write & rule.FileSystemRights) == FileSystemRights.Write)
                    {
                        if (rule.AccessControlType == AccessControlType.Allow)
                        {
                            haveWriteControl = true;
                        }
                        else if (rule.AccessControlType == AccessControlType.Deny)
                        {
                            isWriteAccessDenied = true;
                        }
                    }
                }

                // A matching Deny beats any Allow, whatever order the rules came in; with no
                // matching Allow the result is false.
                return haveWriteControl && !isWriteAccessDenied;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }
        #endregion
    }
}
