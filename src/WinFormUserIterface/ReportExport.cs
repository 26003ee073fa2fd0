/*
 * Exports a print report to an RTF file and emails it to a finance party. Export writes
 * Documents\Invoices\Invoice{hash}.rtf, where hash is the PrintReport object's hash code. Email
 * rebuilds the same path from the same object, so it needs the PrintReport instance that was
 * earlier passed to Export. Email tries to turn the RTF into a PDF through Word, copies whichever
 * file it uses into memory, deletes it from disk, appends the first .htm signature found, and
 * sends over SMTP with settings from the sales general info record.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.InteropServices;
using CRAXDRT;
using ORDERSERVERLib;
using PRINTENGINELib;
using PRESISTENTCOMLib;
using UIACTIVEXLib;
using SECURITYSYSTEMLib;
using CommerceSuite;
using SALESAPPREGLib;
using Microsoft.Office.Interop.Word;
using System.Text;

namespace WinFormUserIterface
{
    [Guid("99F795C7-A043-4B03-B6D8-CDA117B6B1D0")]
    [ClassInterface(ClassInterfaceType.None)]
    [ComSourceInterfaces(typeof(IReportExport))]
    public class ReportExport : IReportExport
    {
        /// <summary>
        /// Static, so the last client passed to Email is shared by every instance.
        /// </summary>
        private static IFinanceParty Client;

        #region ReportExport Members
        public void Export(object report, object printEngineReport)
        {
            Report crystalReport = report as Report;
            PrintReport printReport = printEngineReport as PrintReport;

            // The hash code numbers the file: 12345 gives Invoice12345.rtf. Reports with equal
            // hash codes map to the same file.
            int hashCode = printReport.GetHashCode();
            string fileExtension = "rtf";

            // Creates the Invoices folder under the user's Documents folder on first use.
            if (!Directory.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Invoices"))
                Directory.CreateDirectory(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + "\\Invoices");
            
            // A leftover file with the same name is deleted before the export.
            if (File.Exists(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\Invoices\\Invoice{0}.{1}", hashCode, fileExtension)))
                File.Delete(Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\Invoices\\Invoice{0}.{1}", hashCode, fileExtension));

            crystalReport.ExportOptions.DiskFileName = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\Invoices\\Invoice{0}.{1}", hashCode, fileExtension);
            crystalReport.ExportOptions.DestinationType = CRExportDestinationType.crEDTDiskFile;
            // Exports as exact rich text; Export(false) writes the file without prompting the
            // user.
            crystalReport.ExportOptions.FormatType = CRExportFormatType.crEFTExactRichText;

            crystalReport.Export(false);
        }

        /// <summary>
        /// Reads the first *.htm file in AppData\Microsoft\Signatures and rewrites its relative
        /// "name_files/" references into full paths under that folder, so linked images resolve
        /// from the mail body. Work.htm that refers to Work_files/a.png becomes
        /// &lt;folder&gt;/Work_files/a.png. Returns an empty string when the folder or file is
        /// missing.
        /// </summary>
        private string ReadSignature()
        {
            string fileFolder = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData) + "\\Microsoft\\Signatures";
            string result = string.Empty;
            DirectoryInfo folder = new DirectoryInfo(fileFolder);
            if (folder.Exists)
            {
                FileInfo[] files = folder.GetFiles("*.htm");
                if (files.Length == 0)
                    return result;
                
                StreamReader reader = new StreamReader(files[0].FullName, Encoding.Default);
                result = reader.ReadToEnd();
                reader.Close();

                if (!string.IsNullOrEmpty(result))
                {
                    // Removes the extension text from the name: "Work.htm" becomes "Work".
                    string filenameWithoutExtension = files[0].Name.Replace(files[0].Extension, string.Empty);
                    result = result.Replace(filenameWithoutExtension + "_files/", fileFolder + "/" + filenameWithoutExtension + "_files/");
                }
            }
            return result;
        }

        /// <summary>
        /// Opens the RTF in a hidden Word instance, saves it as PDF and quits Word. Returns false
        /// on any exception, and the caller then falls back to the RTF.
        /// </summary>
        private bool ConvertRTFtoPDF(String rtfInput, String pdfFile)
        {
            try
            {
                // Create necessary Word objects.
                //Missing object for optional paramters
                object oMissing = System.Reflection.Missing.Value;
                object oFalse = false;

                //start Word and open the document.
                Microsoft.Office.Interop.Word.Application oWord = new Microsoft.Office.Interop.Word.Application();
                Microsoft.Office.Interop.Word.Document oDoc = new Microsoft.Office.Interop.Word.Document();

                //Set property true to open in background
                oWord.Visible = false;
                object oRTFInputPath = rtfInput;
                object oPDFFilePath = pdfFile;
                object oPDFFormat = 17; //17 = PDF format

                oDoc = oWord.Documents.Open(
                ref oRTFInputPath,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing,
                ref oMissing);

                oDoc.SaveAs(ref oPDFFilePath, ref oPDFFormat, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing, ref oMissing,
                ref oMissing, ref oMissing, ref oMissing);

                // Close and Quit both pass false so that Word does not save changes to the RTF.
                oDoc.Close(ref oFalse, ref oMissing, ref oMissing);
                oWord.Quit(ref oFalse, ref oMissing, ref oMissing);

                FileStream inFS = new FileStream(pdfFile, FileMode.Open);
                System.Security.Cryptography.MD5CryptoServiceProvider md5 = new System.Security.Cryptography.MD5CryptoServiceProvider();
                Byte[] byteArrayHash = md5.ComputeHash(inFS);
                inFS.Close();
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }

        public void Email(object client, object printEngineReport)
        {
            // Nothing happens when client is not an IFinanceParty.
            Client = client as IFinanceParty;
            if (Client != null)
            {
                try
                {
                    PrintReport printReport = printEngineReport as PrintReport;
                    int hashCode = printReport.GetHashCode();

                    IPersistentSet psetGen = new SalesGenInfoFactory() as IPersistentSet;
                    // The record taken with Item(1) supplies the sender address and title, the
                    // product user, and the SMTP host, port and login.
                    SalesGenInfo salesGen = psetGen.GetPsetItemCol().Item(1) as SalesGenInfo;

                    string sendTo = Client.Email;

                    System.Net.Mail.MailMessage mail = new System.Net.Mail.MailMessage();
                    System.Net.Mail.SmtpClient SmtpServer = new System.Net.Mail.SmtpClient();
                    
                    mail.From = new System.Net.Mail.MailAddress(salesGen.Email, salesGen.Title);
                    mail.To.Add(new System.Net.Mail.MailAddress(sendTo));

                    string emailSubject = new UserInterfaceTranslator().GetControlData("44228833-6A51-408A-93E0-2ACDB9DF525C");
                    // The translated subject is a format string whose {0} receives the product
                    // user.
                    mail.Subject = string.Format(emailSubject, salesGen.ProductUser);

                    string emailContent = new UserInterfaceTranslator().GetControlData("6B524283-C956-4CB8-8404-562B8DDD56DE");
                    mail.Body = emailContent + ReadSignature();
                    mail.IsBodyHtml = true;

                    string fileName = "";
                    // This is the same path Export wrote for this PrintReport, so Export must have
                    // run first with the same object.
                    string rtfFilePath = Environment.GetFolderPath(Environment.SpecialFolder.Personal) + string.Format("\\Invoices\\Invoice{0}.rtf", hashCode);
                    string pdfFilePath = Path.ChangeExtension(rtfFilePath,".pdf");
                    if (ConvertRTFtoPDF(rtfFilePath, pdfFilePath))                 
                    {
                        fileName = pdfFilePath;
                    }
                    else
                    {
                        fileName = rtfFilePath;
                    }
                    
                    string extension = System.IO.Path.GetExtension(fileName);

                    // The file is copied into a MemoryStream and then closed so it can be deleted
                    // before sending; the attachment reads from memory.
                    FileStream stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);

                    MemoryStream streamMemoryOut = new MemoryStream();
                    stream.Position = 0;
                    stream.CopyTo(streamMemoryOut);
                    streamMemoryOut.Position = 0;

                    stream.Close();

                    if (File.Exists(fileName))
                        File.Delete(fileName);

                    // The attachment name is translated text plus the extension of the file
                    // actually used, .pdf or .rtf.
                    fileName = new UserInterfaceTranslator().GetControlData("b1c1143e-a69e-4092-a22d-f0d6109bc790");
                    System.Net.Mail.Attachment attachment = new System.Net.Mail.Attachment(streamMemoryOut, fileName + extension);
                    mail.Attachments.Add(attachment);

                    SmtpServer.Host = salesGen.SmptServer;
                    SmtpServer.Port = salesGen.SmtpPortNumber; 
                    SmtpServer.DeliveryMethod = System.Net.Mail.SmtpDeliveryMethod.Network;
                    SmtpServer.UseDefaultCredentials = false;
                    SmtpServer.Credentials = new System.Net.NetworkCredential(salesGen.EmailUserName, salesGen.EmailPassword);
                    // SSL is always on, with explicit credentials taken from the info record.
                    SmtpServer.EnableSsl = true;

                    SmtpServer.Send(mail);
                }
                catch (Exception ex)
                {
                    // Any failure, including a missing RTF, is shown in a message box with the
                    // exception message placed into the translated text; nothing is rethrown.
                    string message = new UserInterfaceTranslator().GetControlData("4AA06FBE-0F20-44BC-A688-19B534A8A16A");
                    System.Windows.MessageBox.Show(string.Format(message, ex.Message));
                }
            }
        }
        #endregion
    }
}
