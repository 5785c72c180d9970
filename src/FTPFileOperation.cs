using System;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Net;

namespace torneTec.FRFTPFileBrowser
{
    public delegate void OnProgressDelegate(ushort percentage);

    public enum FileOperation{ 
        ListFiles,
        Download,
        Delete
    }
    public struct FileStruct
    {
        public string Flags;
        public bool IsDirectory;
        public DateTime CreateTime;
        public string Size;
        public string Name;
    }
    public enum DeleteType : int
    {
        DeleteFile
    }

    public class FTPFileOperation
    {
        static public FileStruct[] GetFileList(string ftpServerAddress, string url) 
        {
            FtpWebResponse ftpResponse = null;
            StreamReader streamReader = null;
            Stream response = null;
            try
            {
                if (IsUSBStoragePlugged(ftpServerAddress))
                {
                    FtpWebRequest ftpRequest = CreateFtpWebRequest(url, WebRequestMethods.Ftp.ListDirectoryDetails);
                    ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                    response = ftpResponse.GetResponseStream();
                    streamReader = new StreamReader(response);
                    string data = streamReader.ReadToEnd();
                    return ParseFileList(data);
                }
                else
                    throw new System.Net.WebException("Unable to open torneTec USB-device.\r\nPlease plug torneTec USB-device on your PC and try again.\r\nYou can also explore the files using the FTP:\\\\" + ftpServerAddress + " in Windows explorer");
            }
            catch (WebException)
            {
                throw;
            }
            finally
            {
                if (streamReader != null)
                    streamReader.Close();
                if (ftpResponse != null)
                    ftpResponse.Close();
                if (response != null)
                    ftpResponse.Close();
            }
        }

        static public void Download(string url,
                                    string fileName,
                                    string destinationDirectory,
                                    OnProgressDelegate onProgressDelegate)
        {
            FtpWebResponse ftpResponse = null;
            StreamWriter destinationFileWriter = null;
            Stream responseStream = null;
            try
            {
                FtpWebRequest ftpRequest = CreateFtpWebRequest(url, WebRequestMethods.Ftp.DownloadFile);
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
                responseStream = ftpResponse.GetResponseStream();

                // ContentLength is -1 when the server gives no size; the cast truncates sizes over
                // int.MaxValue.
                int dataLength = (int)ftpResponse.ContentLength;
                // Only a bare file name is accepted: anything with a directory part, or "." and
                // "..", would place the output outside destinationDirectory.
                if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == ".." ||
                    Path.GetFileName(fileName) != fileName)
                    throw new ArgumentException("Invalid file name: " + fileName, "fileName");
                string destinationFile = destinationDirectory + "/" + fileName ;
                destinationFileWriter = new StreamWriter(destinationFile, false, new UTF8Encoding(false));
                DownloadDataInChunks(responseStream, dataLength, destinationFileWriter, onProgressDelegate);
            }
            catch (SystemException)
            {
                throw;
            }
            finally
            {
                if (destinationFileWriter != null)
                    destinationFileWriter.Close();
                if (ftpResponse != null)
                    ftpResponse.Close();
                if (responseStream != null)
                    responseStream.Close();
            }
        }

        static private void DownloadDataInChunks(Stream responseStream, 
                                                 int dataLength,
                                                 StreamWriter destinationFileWriter, 
                                                 OnProgressDelegate onProgressDelegate)
        {
            const int chunkSize = 8192;
            byte[] buffer = new byte[chunkSize];
            long read = 0;
            int readCount = 0;
 
            // The divisor is one hundredth of the length, at least 1, so read/divisor gives a
            // percentage; for 50000 bytes it is 500, and 25000 bytes read reports 50. Files under
            // 100 bytes use 1 and are capped at 100 by Math.Min.
            int divisor = Math.Max(dataLength / 100, 1);

            while ((readCount = responseStream.Read(buffer, 0, buffer.Length)) > 0)
            {
                // Bytes go straight to the base stream, and the writer's encoding has no preamble
                // to write on closing, so the file holds the device's bytes unchanged.
                destinationFileWriter.BaseStream.Write(buffer, 0, readCount);
                read += readCount;
                // Without a known length (ContentLength of -1 or 0) no intermediate progress is
                // reported.
                if (dataLength > 0)
                    onProgressDelegate.Invoke((ushort)Math.Min(read / divisor, 100));
            }

            // With an unknown length of -1 or 0 any completed read passes this test, so the caller
            // still receives a final 100.
            if (read >= dataLength)
                onProgressDelegate.Invoke(100);
        }

        //! DELETE a file from the FTP server.
        static public void DeleteFile(string url)
        {
            DeleteInternal(url, DeleteType.DeleteFile);
        }
        static private void DeleteInternal(string url, DeleteType deleteType)
        {
            FtpWebResponse ftpResponse = null;
            try
            {
                string method = string.Empty;
                // DeleteType has only DeleteFile, so the RemoveDirectory branch is never taken
                // with the values defined here.
                if (deleteType == DeleteType.DeleteFile)
                    method = WebRequestMethods.Ftp.DeleteFile;
                else
                    method = WebRequestMethods.Ftp.RemoveDirectory;
                FtpWebRequest ftpRequest = CreateFtpWebRequest(url, method);
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            }
            catch (WebException)
            {
                throw;
            }
            finally
            {
                if (ftpResponse != null)
                    ftpResponse.Close();
            }
        }

        //! Help functions
        static private FileStruct[] ParseFileList(string directoryList)
        {
            List<FileStruct> fileStructList = new List<FileStruct>();
            string[] rows = directoryList.Split('\n');
            foreach (string row in rows)
            {
                if (row != string.Empty)
                {
                    FileStruct fileStruct = new FileStruct();
                    // Defaults to ".." so a row that fails before the name is set would be dropped
                    // by the filter below.
                    fileStruct.Name = "..";
 
                    string line = row.Trim();

                    // The first 9 characters are the flags.
                    fileStruct.Flags = line.Substring(0, 9);
                    if (fileStruct.Flags[0] == 'd')
                        fileStruct.IsDirectory = true;
                    else
                        fileStruct.IsDirectory = false;
 
                    // Remove the flags part including trimming of extra spaces.
                    line = line.Substring(11).Trim();
                    // Skip the next field.
                    CutSubstringFromStringWithTrim(ref line, ' ', 0);
                    // Skip the next field.
                    CutSubstringFromStringWithTrim(ref line,' ', 0);                 

                    // Skip the group field.
                    CutSubstringFromStringWithTrim(ref line, ' ', 0);

                    // We use next string for file size and format it to human readable format.
                    long size =long.Parse(CutSubstringFromStringWithTrim(ref line, ' ', 0));
                    fileStruct.Size =  FormatFileSize(size) + " KB";

                    // The next fields hold the date, "Mon DD HH:MM" (this year) or "Mon DD  YYYY"; the
                    // rest of the line, spaces included, becomes the name.
                    fileStruct.CreateTime = DateTime.ParseExact(CutSubstringFromStringWithTrim(ref line, ' ', 8),
                        new string[] { "MMM d HH:mm", "MMM d yyyy" }, CultureInfo.InvariantCulture, DateTimeStyles.AllowInnerWhite);
                    fileStruct.Name = line;

                    // The entries . and .. are removed.
                    if (fileStruct.Name.CompareTo(".") != 0 && fileStruct.Name.CompareTo("..") != 0)
                        fileStructList.Add(fileStruct);
                }
            }

            return fileStructList.ToArray();
        }

        static private string FormatFileSize(long size)
        {
            string strSize = string.Empty;
 
            NumberFormatInfo nfi = new NumberFormatInfo();
 
            long lKB = 0;
            if (size < 1024)
            {
                // Zero shows "0"; anything from 1 to 1023 bytes shows "1" so small files never
                // appear empty.
                if (size == 0)
                {
                    // Show 0 if the file is empty
                    strSize = "0";
                }
                else
                {
                    // Show 1 if it's less than 1KB
                    strSize = "1";
                }
            }
            else
            {
                // Any size of 1024 or more rounds up to whole kilobytes: 1024 bytes shows "1",
                // 1025 shows "2". The invariant NumberFormatInfo gives "1,234.00", and the ".00"
                // is then removed.
                lKB = (size + 1023) / 1024;
                strSize = lKB.ToString("n", nfi);
                strSize = strSize.Replace(".00", string.Empty);
            }
           
            return strSize;
        }
        static private string CutSubstringFromStringWithTrim(ref string sourceString, char searchCharacter, int startIndex)
        {
            // Throws when the separator is missing, because Substring receives -1; every field cut
            // must be followed by a space.
            int location = sourceString.IndexOf(searchCharacter, startIndex);
            string cutString = sourceString.Substring(0, location);
 
            sourceString = sourceString.Substring(location).Trim();
            return cutString;
        }
        static private FtpWebRequest CreateFtpWebRequest(string url, string method)
        {
            FtpWebRequest ftpRequest = (FtpWebRequest)WebRequest.Create(url);
            ftpRequest.Method = method;
            // Each request uses its own connection and no proxy, so the device's FTP server is
            // contacted directly.
            ftpRequest.KeepAlive = false;
            ftpRequest.Proxy = null;
            return ftpRequest;
         }

        // Return false only if torneTec device is not plugged.
        static public bool IsUSBStoragePlugged(string ftpServerAddress)
        {
            FtpWebResponse ftpResponse = null;

            try
            {
                // The device is checked by requesting the size of its "usb_mounted" file; a "file
                // unavailable" reply or an undefined status means the storage is not plugged in.
                FtpWebRequest ftpRequest = CreateFtpWebRequest("ftp://" + ftpServerAddress + "/usb_mounted", WebRequestMethods.Ftp.GetFileSize);
                ftpResponse = (FtpWebResponse)ftpRequest.GetResponse();
            }
            catch (WebException ftpEx)
            {
                // A WebException without an FTP response, such as a connection failure, leaves
                // this null: the device is not reachable, so the storage counts as not plugged.
                ftpResponse = (FtpWebResponse)ftpEx.Response;
                if (ftpResponse == null)
                    return false;
                if (ftpResponse.StatusCode == FtpStatusCode.ActionNotTakenFileUnavailable)
                    return false;
                if (ftpResponse.StatusCode == FtpStatusCode.Undefined)
                    return false;
            }
            finally
            {
                if (ftpResponse != null)
                    ftpResponse.Close();
            }
            // Any other FTP error status still counts as plugged.
            return true;
        }

    } // FTPFileOperation class
}
