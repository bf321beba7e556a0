using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using log4net;
using Microsoft.VisualBasic;
using Microsoft.Win32;
using Brarovo.Framework.UI.Common;

namespace Brarovo.UI.Common.Helpers
{
    /// <summary>
    /// Drives an Office application by late binding, without its interop assemblies: the
    /// application is created from its ProgID, documents are opened and saved through its
    /// document collection, and every COM reference is released by the caller.
    /// </summary>
    public abstract class OfficeHelper : IDisposable
    {
        private static readonly ILog LOG = LogManager.GetLogger(typeof(OfficeHelper));

        /// <summary>
        /// Folder for the files that the application exports before they are opened.
        /// </summary>
        public static readonly string TEMP_FOLDER_BRAROVO = Path.Combine(Path.GetTempPath(), "Brarovo");

        // Characters that Windows refuses in a file name, whatever platform the path is built on.
        private static readonly char[] INVALID_FILE_NAME_CHARS =
            "<>:\"/\\|?*".ToCharArray().Union(Path.GetInvalidFileNameChars()).ToArray();

        private readonly bool visible;
        private object officeObject;

        protected OfficeHelper(bool visible)
        {
            this.visible = visible;
        }

        protected abstract string ProgId { get; }

        /// <summary>
        /// The application's collection of open documents ("Workbooks", "Documents").
        /// </summary>
        protected abstract string DocumentsCollection { get; }

        protected static bool IsInstalled(string progId)
        {
            using (var key = Registry.ClassesRoot.OpenSubKey(progId))
                return key != null;
        }

        /// <summary>
        /// Starts a new instance of the application, shown or hidden as the helper was created.
        /// </summary>
        public object GetOfficeObject()
        {
            officeObject = Interaction.CreateObject(ProgId, string.Empty);
            SetObjectVisible(officeObject, visible);
            return officeObject;
        }

        public object LoadFile(object officeObj, string fileName, bool readOnly)
        {
            var documents = ReflectionHelper.GetProperty(officeObj, DocumentsCollection);
            try
            {
                // Open(FileName, <UpdateLinks | ConfirmConversions>, ReadOnly) in Excel and Word alike.
                return Invoke(documents, "Open", Path.GetFullPath(fileName), Type.Missing, readOnly);
            }
            finally
            {
                ReleaseComReference(ref documents);
            }
        }

        /// <summary>
        /// Saves the document under the given name in its own format, replacing an existing file.
        /// </summary>
        public void SaveChanges(object officeObj, object document, string fileName)
        {
            SaveAs(officeObj, document, fileName, Type.Missing);
        }

        protected static void SaveAs(object officeObj, object document, string fileName, object fileFormat)
        {
            // The application would ask before replacing the file; alerts are off only meanwhile.
            var alerts = ReflectionHelper.GetProperty(officeObj, "DisplayAlerts");
            ReflectionHelper.SetProperty(officeObj, "DisplayAlerts", false);
            try
            {
                Invoke(document, "SaveAs", Path.GetFullPath(fileName), fileFormat);
            }
            finally
            {
                ReflectionHelper.SetProperty(officeObj, "DisplayAlerts", alerts);
            }
        }

        /// <summary>
        /// Quits the application without saving anything further and releases the reference.
        /// </summary>
        public void CloseOfficeObj(ref object officeObj)
        {
            if (officeObj == null)
                return;
            try
            {
                ReflectionHelper.SetProperty(officeObj, "DisplayAlerts", false);
                Invoke(officeObj, "Quit");
            }
            finally
            {
                if (ReferenceEquals(officeObj, officeObject))
                    officeObject = null;
                ReleaseComReference(ref officeObj);
            }
        }

        /// <summary>
        /// An application that a failed run left hidden is closed; one shown to the user stays open.
        /// </summary>
        public void Dispose()
        {
            var app = officeObject;
            officeObject = null;
            if (app == null)
                return;
            try
            {
                if (!(bool)ReflectionHelper.GetProperty(app, "Visible"))
                    CloseOfficeObj(ref app);
            }
            catch (Exception e)
            {
                // The caller may already have released the reference after handing the application over.
                LOG.Debug("Office application not closed on dispose", e);
            }
        }

        public static void ReleaseComReference(ref object obj)
        {
            if (obj != null && Marshal.IsComObject(obj))
                Marshal.ReleaseComObject(obj);
            obj = null;
        }

        public static void SetScreenUpdating(object officeObj, bool value)
        {
            ReflectionHelper.SetProperty(officeObj, "ScreenUpdating", value);
        }

        public static void SetObjectVisible(object officeObj, bool value)
        {
            ReflectionHelper.SetProperty(officeObj, "Visible", value);
        }

        protected static object Invoke(object target, string method, params object[] args)
        {
            return ReflectionHelper.Invoke(target, method, BindingFlags.InvokeMethod, args);
        }

        public static void CreateTempFolderBrarovo()
        {
            Directory.CreateDirectory(TEMP_FOLDER_BRAROVO);
        }

        /// <summary>
        /// The file name (a tab caption, for instance) with the characters a file name cannot hold
        /// replaced by '_', in the given folder.
        /// </summary>
        public static string GetNormalizeFilePath(string folder, string fileName)
        {
            var name = new string(fileName.Select(c => INVALID_FILE_NAME_CHARS.Contains(c) ? '_' : c).ToArray());
            return Path.Combine(folder, name);
        }

        /// <summary>
        /// Shows the message, then opens the folder of the file (the temporary folder without a
        /// file) so that the user can reach the files.
        /// </summary>
        public static void OpenTempFolderBrarovo(IWin32Window owner, string message, string file)
        {
            GuiUtil.ShowWarningMessage(owner, message, true);
            var folder = string.IsNullOrEmpty(file) ? TEMP_FOLDER_BRAROVO : Path.GetDirectoryName(Path.GetFullPath(file));
            try
            {
                Process.Start(new ProcessStartInfo(folder) { UseShellExecute = true })?.Dispose();
            }
            catch (Exception e)
            {
                LOG.Warn("Unable to open folder " + folder, e);
            }
        }
    }
}
